/*
 * Forwards damage from a body part to the People component on its root object, scaling weapon hits
 * by hitBoxFactor. Any rigidbody striking it faster than 3 units per second counts as a strong
 * 1-point hit.
 */
using UnityEngine;

public class HitBox : MonoBehaviour {

	public float hitBoxFactor = 1;
	GameObject people;

	void Start () {
		people = transform.root.gameObject;
	}

	void Update () {
	
	}

	public void HitMe (float hitPower, bool isGun, GameObject hitObject) {
		people.GetComponent<People>().HitMe(hitPower * hitBoxFactor, isGun, false, hitObject);
	}

	void OnCollisionEnter (Collision collision) {
		if (collision.gameObject.GetComponent<Rigidbody>()) {
			if (collision.gameObject.GetComponent<Rigidbody>().velocity.magnitude > 3f) {
				people.GetComponent<People>().HitMe(1, false, true, null);
			}
		}
	}
}
