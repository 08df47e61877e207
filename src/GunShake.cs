/*
 * Bobs the held weapon while a movement key is down, driving it with sine and cosine of time so it
 * sways in a loop. Holding Left Shift gives four times the amplitude and twice the frequency. With
 * no movement the weapon eases back to its starting local position. Releasing Shift runs
 * PosToInit, which blocks the bob through isToInit until the weapon is back in place.
 */
using UnityEngine;
using System.Collections;

public class GunShake : MonoBehaviour {

	Vector3 initPos;
	bool isToInit;
	float amp_x = 0.1f;
	float amp_y = 0.1f;
	float amp_x_speed = 5;
	float amp_y_speed = 10;

	void Start () {
		initPos = gameObject.transform.localPosition;
	}

	void Update () {
		ShakeGun();
		if (Input.GetKeyUp(KeyCode.LeftShift)) {
			StartCoroutine(PosToInit());
		}
	}

	void ShakeGun () {
    	if (((Input.GetKey(KeyCode.W)) || (Input.GetKey(KeyCode.S)) || (Input.GetKey(KeyCode.A)) || (Input.GetKey(KeyCode.D))) && (isToInit == false)) {
    			if (Input.GetKey(KeyCode.LeftShift)) {
					transform.Translate (Vector3.right * Time.deltaTime * amp_x * 4 * Mathf.Sin(Time.time * amp_x_speed * 2));
					transform.Translate (Vector3.up * Time.deltaTime * amp_y * 4 * Mathf.Cos(Time.time * amp_y_speed * 2) /2);
				} else {
					transform.Translate (Vector3.right * Time.deltaTime * amp_x * Mathf.Sin(Time.time * amp_x_speed));
					transform.Translate (Vector3.up * Time.deltaTime * amp_y * Mathf.Cos(Time.time * amp_y_speed) /2);
				}
		} else {
			gameObject.transform.localPosition = Vector3.Lerp(gameObject.transform.localPosition, initPos, Time.deltaTime * 5);
		}
	}

	IEnumerator PosToInit () {
		isToInit = true;
		float i = 0.0f;
		while (gameObject.transform.localPosition != initPos) {
			gameObject.transform.localPosition = Vector3.Lerp(gameObject.transform.localPosition, initPos, i);
			// Once i reaches 1 the lerp lands exactly on initPos, which ends the loop after about
			// ten steps.
			i += 0.1f;
			yield return new WaitForSeconds(0.01f);
		}
		isToInit = false;
	}

}
