/*
 * Picks up physics objects with the right mouse button. A ray along this object's forward
 * direction, up to 2 units long, finds a target, which is attached to the joint object's
 * SpringJoint if tagged DragObj or to its HingeJoint if tagged HitBox. Releasing the button or
 * letting the body drift more than 1 unit from the joint detaches it.
 */
using UnityEngine;

public class DragRigidbody : MonoBehaviour {
	
	private GameObject scripts, player;
	
	public GameObject joint;
	
	private GameObject obj;
	
	Ray camRay;

	// Use this for initialization
	void Start () {
		scripts = GameObject.FindGameObjectWithTag ("Scripts");
		player = GameObject.FindGameObjectWithTag ("Player");
	}
	
	// Update is called once per frame
	void Update () {
		camRay = new Ray (transform.position, transform.TransformDirection (Vector3.forward) * 2);
		RaycastHit hit;
		if (Input.GetKeyDown (KeyCode.Mouse1)) {
			if (Physics.Raycast (camRay, out hit, 2)) {
				if (hit.collider.tag == "DragObj") {
					// A kinematic body ignores joint forces, so it is switched to dynamic before
					// being attached.
					if (hit.collider.gameObject.GetComponent<Rigidbody> ().isKinematic) {
						hit.collider.gameObject.GetComponent<Rigidbody> ().isKinematic = false;
					}
					obj = hit.collider.gameObject;
					joint.GetComponent<SpringJoint> ().connectedBody = obj.GetComponent<Rigidbody>();
				}
				if (hit.collider.tag == "HitBox") {
					if (hit.collider.gameObject.GetComponent<Rigidbody> ().isKinematic) {
						hit.collider.gameObject.GetComponent<Rigidbody> ().isKinematic = false;
					}
					obj = hit.collider.gameObject;
					joint.GetComponent<HingeJoint> ().connectedBody = obj.GetComponent<Rigidbody>();
				}
			}
		}
		if (Input.GetKeyUp (KeyCode.Mouse1)) {
			joint.GetComponent<SpringJoint> ().connectedBody = null;
			joint.GetComponent<HingeJoint> ().connectedBody = null;
		}
		// Only the joint currently holding obj is checked; after a button release neither matches,
		// so obj stays set until the next grab replaces it.
		if (obj != null) { 
			if (joint.GetComponent<SpringJoint> ().connectedBody == obj.GetComponent<Rigidbody>() && 
			    Vector3.Distance (joint.transform.position, obj.transform.position) > 1) {
				joint.GetComponent<SpringJoint> ().connectedBody = null;
				obj = null;
			}
			else if (joint.GetComponent<HingeJoint> ().connectedBody == obj.GetComponent<Rigidbody>() && 
			    Vector3.Distance (joint.transform.position, obj.transform.position) > 1) {
				joint.GetComponent<HingeJoint> ().connectedBody = null;
				obj = null;
			}
		}
	}
}
