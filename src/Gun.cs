/*
 * Runs a hitscan firearm. A click fires a ray from the main camera that damages HitBox targets,
 * shatters tagged glass, pushes rigidbodies and spawns impact effects, and R starts a reload.
 * weapMode works as a small state machine: Update fires or reloads only at 0, ShotDelay holds it
 * at 2 for secondsDelay after each shot, and ReloadStart holds it at 3 until ReloadEnd refills the
 * magazine from the reserve. The ammo text is refreshed every physics step.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Gun : MonoBehaviour {

	GameObject gameScripts;
	GameObject player;
	GameObject mainCamera;
	public GameObject blood;
	public GameObject hitParticle;

	public bool isAutomatic;
	public bool isSniper;
	public AudioClip shot;
	public AudioClip trigger;
	public AudioClip magazineOut;
	public AudioClip magazineIn;
	public AudioClip revolverOpen;
	public AudioClip revolverReload;
	public AudioClip pumpIn;
	public AudioClip pumpOut;
	public AudioClip insertShell;

	public int ammoAll;
	public int ammoAllMax;
	public int ammoNow;
	public int ammoNowMax;
	public int gunPower;
	int weapMode; // 0 - idle; 2 - shot delay; 3 - reloading
	float seconds;
	RaycastHit gunHit;
    Ray gunRay;
	public Text ammoText;
	public float secondsDelay = 0.1f;

	void Start () {
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		player = GameObject.FindGameObjectWithTag("Player");
		gameScripts = GameObject.FindGameObjectWithTag("Scripts");
		ammoAll = ammoAllMax;
		ammoNow = ammoNowMax;
	}

	void FixedUpdate () {
		if (!gameScripts.GetComponent<Weapons>().IsInfinity()) {
			ammoText.text = ammoNow.ToString() + " / " + ammoAll.ToString();
		}
	}

	void Update () {
		// Automatic weapons call Shot on every frame the button is held, others only on a fresh
		// press; in both cases weapMode 2 limits the rate to one shot per secondsDelay.
		if ((weapMode == 0) && (!gameScripts.GetComponent<Pause>().isPause)) {
			if (isAutomatic) {
				if (Input.GetKey(KeyCode.Mouse0)) {
					Shot();
				}
			} else {
				if (Input.GetKeyDown(KeyCode.Mouse0)) {
					Shot();
				}
			}
		}
		if ((Input.GetKeyDown(KeyCode.R)) && (weapMode == 0) && (ammoNow < ammoNowMax) && (ammoAll > 0)) {
			ReloadStart();
		}
	}

	void Shot () {
		if (seconds == 0) {
			if (ammoNow > 0) {
				ammoNow -= 1;
				StartCoroutine(ShotAnim());
				GetComponent<AudioSource>().PlayOneShot(shot, 1);
				gunRay = new Ray(mainCamera.transform.position, mainCamera.transform.TransformDirection(Vector3.forward) * 100);
				// RaycastAll does not stop at the first collider, so one shot affects every object
				// within 100 units along the ray, in no guaranteed order.
				RaycastHit[] hits = Physics.RaycastAll(gunRay, 100);
				for (int i = 0; i < hits.Length; i++) {
					RaycastHit hit = hits[i];
					if (hit.transform.GetComponent<HitBox>()) {
						Instantiate(blood, hit.point, Quaternion.Euler(270,0,0));
						hit.transform.GetComponent<HitBox>().HitMe(gunPower * 2, true, player);
					}
					// The glass pane is swapped for shards. Renderers under the grandparent are
					// shown and rigidbodies under the parent stop being kinematic, so the pieces
					// fall. The grandparent's own renderer is hidden last because the loop also
					// enabled it.
					if (hit.collider.tag == "GlassPiece") {
						Renderer[] r = hit.collider.gameObject.transform.parent.transform.parent.GetComponentsInChildren<Renderer>();
						for (int ir = 0; ir < r.Length; ir++) {
							r[ir].enabled = true;
						}
						Rigidbody[] b = hit.collider.gameObject.transform.parent.GetComponentsInChildren<Rigidbody>();
						for (int ib = 0; ib < b.Length; ib++) {
							b[ib].isKinematic = false;
						}
						if (hit.collider.gameObject.transform.parent.transform.parent.GetComponent<Renderer>()) {
							hit.collider.gameObject.transform.parent.transform.parent.GetComponent<Renderer>().enabled = false;
						}
					}
					if (!hit.transform.GetComponent<HitBox>()) {
						Instantiate(hitParticle, hit.point, Quaternion.LookRotation(hit.normal));
					}
					if (hit.transform.GetComponent<Rigidbody>()) {
						hit.transform.GetComponent<Rigidbody>().AddForce(gunRay.direction * 2000);
					}
				}

				// The coroutine sets weapMode to 2 before its first yield, so Update cannot reach
				// Shot again until the delay ends.
				StartCoroutine(ShotDelay());

				gameScripts.GetComponent<TestRecoil>().ShotRecoil();
				gameScripts.GetComponent<Crosshair>().StartCrossRecoil();
			} else {
				// With an empty magazine only a fresh press clicks, so holding an automatic
				// trigger does not repeat the sound.
				if (Input.GetKeyDown(KeyCode.Mouse0)) {
					GetComponent<AudioSource>().PlayOneShot(trigger, 1);
				}
			}
		}
	}

	IEnumerator ShotAnim () {
		GetComponent<Animator>().SetBool("isShot", true);
		yield return null;
		GetComponent<Animator>().SetBool("isShot", false);
	}

	IEnumerator ShotDelay () {
		weapMode = 2;
		yield return new WaitForSeconds(secondsDelay);
		seconds = 0;
		weapMode = 0;
	}

	

	void ReloadStart () {
		weapMode = 3;
		GetComponent<Animator>().SetBool("isReload", true);
	}

	void ReloadEnd () {
			// Moves rounds from the reserve one at a time until the magazine is full or the
			// reserve is empty. For example, ammoNow 3 of 8 with ammoAll 2 ends at 5 and 0.
			while ((ammoAll > 0) && (ammoNow < ammoNowMax)) {
				ammoNow += 1;
				ammoAll -= 1;
			}
			GetComponent<Animator>().SetBool("isReload", false);
			weapMode = 0;
	}

	void MagazineOut () {
		GetComponent<AudioSource>().PlayOneShot(magazineOut, 0.5f);
	}

	void MagazineIn () {
		GetComponent<AudioSource>().PlayOneShot(magazineIn, 0.5f);
	}

	void RevolverOpen () {
		GetComponent<AudioSource>().PlayOneShot(revolverOpen, 1.2f);
	}

	void RevolverReload () {
		GetComponent<AudioSource>().PlayOneShot(revolverReload, 1);
	}

	void PumpIn () {
		GetComponent<AudioSource>().PlayOneShot(pumpIn, 1f);
	}

	void PumpOut () {
		GetComponent<AudioSource>().PlayOneShot(pumpOut, 1f);
	}

	void InsertShell () {
		GetComponent<AudioSource>().PlayOneShot(insertShell, 1f);
	}
}
