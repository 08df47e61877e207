/*
 * Toggles pause on Escape by stopping Time.timeScale, pausing all audio, disabling the
 * first-person controller and freeing the cursor; PauseOff reverses each step. Start resets time
 * and audio for the new scene and locks the cursor everywhere except MainMenu.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

public class Pause : MonoBehaviour {

	public GameObject player;
	public GameObject weaponCamera;
	/// <summary>
	/// Gun, Hand and HandsBall read this flag to ignore clicks while paused.
	/// </summary>
	public bool isPause;

	void Start () {
		player = GameObject.FindGameObjectWithTag("Player");
		Time.timeScale = 1;
		if(Application.loadedLevelName != "MainMenu"){
			Cursor.lockState = CursorLockMode.Locked;
      		Cursor.visible = false;
		}
		if(Application.loadedLevelName == "MainMenu"){
			Cursor.lockState = CursorLockMode.None;
      		Cursor.visible = true;
		}
		AudioListener.pause = false;
	}

	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (isPause) PauseOff(); else PauseOn();
		}
	}

	public void PauseOn () {
		Cursor.lockState = CursorLockMode.None;
		Cursor.visible = true;
		Time.timeScale = 0;
		player.GetComponent<FirstPersonController>().enabled = false;
		AudioListener.pause = true;
		isPause = true;
	}

	public void PauseOff () {
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
		Time.timeScale = 1;
		player.GetComponent<FirstPersonController>().enabled = true;
		AudioListener.pause = false;
		player.GetComponent<FirstPersonController>().UpdateMouseLook();
		isPause = false;
	}
}
