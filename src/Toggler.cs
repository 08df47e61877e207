/*
 * Casts a 2-unit ray forward each frame and shows a centered crosshair when it hits an
 * interactable tag. Pressing F casts again and calls the matching handler for doors, car door
 * triggers and money, while ForTruck and DragObj only affect the crosshair. The crosshair is
 * hidden while the Pause component on the Scripts-tagged object reports a pause.
 */
using UnityEngine;

public class Toggler : MonoBehaviour 
{
	Ray camRay;
	public Texture2D toggler;
	public bool isToggler;
	GameObject gameScripts;

	void Start () 
	{
		gameScripts = GameObject.FindGameObjectWithTag("Scripts");
	}
	void  Update (){
		camRay = new Ray(transform.position, transform.TransformDirection(Vector3.forward) * 1);
		RaycastHit hit;
		if (Physics.Raycast(camRay, out hit, 2))
		{
			if(hit.collider.tag == "Door" || hit.collider.tag == "ForTruck" || hit.collider.tag == "DoorTrigger"
			   || hit.collider.tag == "Money" || hit.collider.tag == "DragObj")
				isToggler = true;
			else
				isToggler = false;
		}
		else
			isToggler = false;

		if (Input.GetKeyDown(KeyCode.F))
		{
			if (Physics.Raycast(camRay, out hit, 2))
			{
				if(hit.collider.tag == "Door")
					hit.collider.gameObject.GetComponent<Door>().DoorState();
				if(hit.collider.tag == "DoorTrigger")
					hit.collider.gameObject.GetComponent<DoorTrigger>().PlayerToCar();
				if(hit.collider.tag == "Money")
					hit.collider.gameObject.GetComponent<Money>().MoneyState();
			}
		}
	}
	void OnGUI()
	{
		// Subtracting half the texture size from the screen center places the crosshair exactly in
		// the middle.
		if(!gameScripts.GetComponent<Pause>().isPause && isToggler)
			GUI.DrawTexture( new Rect( Screen.width/2 - toggler.width/2, Screen.height/2 - toggler.height/2, toggler.width, toggler.height), toggler );
	}
}
