/*
 * Swings a door about its local y axis toward one of two angles and plays opening and closing
 * sounds; DoorState toggles it, and the lock flag isClosed blocks toggling.
 */
using UnityEngine;

public class Door : MonoBehaviour {
	
	public bool open;
	
	public float zAngle;
	
	public float xAngle = 270f;
	
	public float openAngle;
	
	public float closeAngle = 90;
	
	float smooth = 2.0f;
	
	public AudioClip doorOpen, doorClose;
	
	public bool isGlassDoor;
	
	public bool isClosed;
	
	private bool isBoomed = true;
	
	// Use this for initialization
	void Start () {
	}
	
	public void DoorState () {
		if (!isClosed) {
			open = !open;
			if (open == true) {
				GetComponent<AudioSource> ().PlayOneShot (doorOpen, 1f);
				// Arms the close sound so it plays once, on the first frame the door comes back
				// within a degree of its closed rotation.
				isBoomed = false;
			} 
		} 
	}
	
	// Update is called once per frame
	void Update () {
		if (open == true) {
			Quaternion openRotation = Quaternion.Euler (xAngle, closeAngle, zAngle);
			transform.localRotation = Quaternion.Slerp (transform.localRotation, openRotation, smooth * Time.deltaTime * 2);
		}
		else {
			Quaternion closeRotation = Quaternion.Euler(xAngle, openAngle, zAngle);
			// Closing speed depends on the tag; an object tagged neither CarDoor nor Door stays
			// where it is while closed.
			if (gameObject.tag == "CarDoor") { 
				transform.localRotation = Quaternion.Slerp (transform.localRotation, closeRotation, 15 * Time.deltaTime);
			}
			if (gameObject.tag == "Door") {
				transform.localRotation = Quaternion.Slerp (transform.localRotation, closeRotation, 5 * Time.deltaTime);
			}
			if (isBoomed == false) {
				if (Quaternion.Angle (transform.localRotation, closeRotation) < 1f) {
					GetComponent<AudioSource> ().PlayOneShot (doorClose, 1f);
					isBoomed = true;
				}
			}
		}	
	}

	public void CloseDoor () {
		open = false;
	}
	
	public void LockDoor () {
		// Locking first sets the door to close, and UnlockDoor only clears the lock without
		// reopening.
		CloseDoor();
		isClosed = true;
	}
	
	public void UnlockDoor () {
		isClosed = false;
	}
}
