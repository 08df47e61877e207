/*
 * Shows one weapon object at a time and hides the others: key Alpha1 plus i selects weapons[i],
 * and Start shows entry 0. No switch happens while the player is in a car or dead, and the
 * crosshair becomes a cross for a Gun and a dot otherwise.
 */
using UnityEngine;

public class Weapons : MonoBehaviour {

	public GameObject[] weapons; // 0 - empty-handed
	public bool isInfinity;

	void Start () {
		DrawWeapon(0);
	}

	void Update () {
		PlayerParams playerParams = GetComponent<PlayerParams>();
		if (playerParams.GetInCar() || playerParams.IsDead()) {
			return;
		}
		for (int i = 0; i < weapons.Length; i++) {
			if (Input.GetKeyDown(KeyCode.Alpha1 + i)) {
				DrawWeapon(i);
			}
		}
	}

	public void DrawWeapon (int n) {
		for (int i = 0; i < weapons.Length; i++) {
			weapons[i].SetActive(i == n);
		}
		if (weapons[n].GetComponent<Gun>()) {
			GetComponent<Crosshair>().SetCrosshireCross();
		} else {
			GetComponent<Crosshair>().SetCrosshireDot();
		}
	}

	public bool IsInfinity () {
		return isInfinity;
	}
}
