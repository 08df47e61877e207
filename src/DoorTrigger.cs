/*
 * Moves the player into and out of a car. Entering parks the player under playerSpawn, disables
 * first-person control and hands the camera to an orbit camera aimed at cameraPos; pressing F
 * while inside reverses it. Each coroutine does all its work before its single yield, so the
 * switch happens as soon as it is started. PlayerParams and Car are told about the change in both
 * directions.
 */
using UnityEngine;
using System.Collections;

public class DoorTrigger : MonoBehaviour {
	
	private GameObject player;
	
	public GameObject car;
	
	private GameObject mainCamera;
	
	public GameObject playerSpawn;
	
	private GameObject gameScripts;
	
	public Transform cameraPos;
	
	public GameObject peopleMesh;
	
	private bool isInCar;
	
	// Use this for initialization
	void Start () {
		player = GameObject.FindGameObjectWithTag ("Player");
		mainCamera = GameObject.FindGameObjectWithTag ("MainCamera");
		gameScripts = GameObject.FindGameObjectWithTag ("Scripts");
		if (peopleMesh != null) {
			// The seated figure is hidden until the player gets in.
			peopleMesh.active = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (isInCar) {
			if (Input.GetKeyDown (KeyCode.F)) {
				PlayerFromCar ();
			}
		}
	}
	
	public void PlayerToCar () {
		// The isInCar guard stops a second entry from re-parenting the player while already
		// seated.
		if (!isInCar) {
			StartCoroutine(StartPlayerToCar());
		}
	}
	
	public void PlayerFromCar () {
		StartCoroutine(StartPlayerFromCar());
	}
	
	IEnumerator StartPlayerToCar () {
		isInCar = true;
		gameScripts.GetComponent <PlayerParams>().SetInCar(true, gameObject);
		car.GetComponent<Car>().isInCar = true;
		gameScripts.GetComponent<Weapons>().DrawWeapon (0);
		player.transform.position = playerSpawn.transform.position;
		player.transform.parent = playerSpawn.transform;
		mainCamera.transform.parent = null;
		player.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController> ().enabled = false;
		mainCamera.transform.parent = car.transform;
		mainCamera.GetComponent<UltimateOrbitCamera> ().enabled = true;
		mainCamera.GetComponent<UltimateOrbitCamera> ().target = cameraPos;
		mainCamera.GetComponent<Toggler>().enabled = false;
		if (peopleMesh != null) {
			peopleMesh.active = true;
		}
		yield return null;
	}
	
	IEnumerator StartPlayerFromCar () {
		player.GetComponent <UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().enabled = true;
		player.transform.position = playerSpawn.transform.position;
		// Unparenting frees the player from the moving car after being placed at the spawn point.
		player.transform.parent = null;
		mainCamera.transform.parent = player.transform;
		mainCamera.GetComponent <UltimateOrbitCamera>().target = null;
		mainCamera.GetComponent<UltimateOrbitCamera> ().enabled = false;
		// Zeroing the local position puts the camera back at the player's origin, dropping
		// whatever offset the orbit camera left.
		mainCamera.transform.localPosition = new Vector3 (0,0,0);
		mainCamera.GetComponent<Toggler>().enabled = true;
		isInCar = false;
		gameScripts.GetComponent <PlayerParams>().SetInCar(false, null);
		car.GetComponent<Car>().isInCar = false;
		car.GetComponent <Car>().LeaveCar();
		if (peopleMesh != null) {
			peopleMesh.active = false;
		}
		yield return null;
	}
}
