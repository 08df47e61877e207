/*
 * Drives the melee slap. A click while unpaused pulses the isSlap animator flag for one frame.
 * PlaySlap sphere-casts 2 units ahead of the camera with a 0.5 radius, deals 5 damage through the
 * first HitBox found, and plays the sound only when one was hit.
 */
using UnityEngine;
using System.Collections;

public class Hand : MonoBehaviour {

	public AudioClip slap;

	GameObject player;
	GameObject mainCamera;
	GameObject gameScripts;

	bool isHitted;

	void Start () {
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		player = GameObject.FindGameObjectWithTag("Player");
		gameScripts = GameObject.FindGameObjectWithTag("Scripts");
	}

	void Update () {
		if ((Input.GetKeyDown(KeyCode.Mouse0)) && (!gameScripts.GetComponent<Pause>().isPause)) {
			StartCoroutine(Slap());
		}
	}

	public void PlaySlap () {
		PeopleHit();
		if (isHitted == true) {
			GetComponent<AudioSource>().PlayOneShot(slap, 0.5f);
			// Clearing isHitted keeps the next PlaySlap silent unless its own cast hits.
			isHitted = false;
		}
	}

	public void PeopleHit () {
		RaycastHit hit;
		if (Physics.SphereCast(mainCamera.transform.position, 0.5f, mainCamera.transform.TransformDirection(Vector3.forward) * 2, out hit, 2)) {
			if (hit.transform.GetComponent<HitBox>()) {
				hit.transform.GetComponent<HitBox>().HitMe(5f, false, player);
				isHitted = true;
			}
		}
	}

	IEnumerator Slap () {
		GetComponent<Animator>().SetBool("isSlap", true);
		yield return null;
		GetComponent<Animator>().SetBool("isSlap", false);
	}

}
