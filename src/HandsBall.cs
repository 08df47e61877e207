/*
 * Throws balls from a stock of 15. A click while unpaused with balls left pulses the isDrop
 * animator flag. DropToy spawns newToy here, facing the way the camera faces, hides the held toy
 * and spends one ball. RendererOn shows the held toy again, and the count is written to ammoText
 * each physics step.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class HandsBall : MonoBehaviour {

	GameObject mainCamera;
	GameObject gameScripts;
	public GameObject handsToy;
	public GameObject newToy;

	public Text ammoText;

	int ballCount = 15;

	void Start () {
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		gameScripts = GameObject.FindGameObjectWithTag("Scripts");
	}

	void FixedUpdate () {
		ammoText.text = ballCount.ToString();
	}

	void Update () {
		if ((Input.GetKeyDown(KeyCode.Mouse0)) && (ballCount > 0) && (!gameScripts.GetComponent<Pause>().isPause)) {
			StartCoroutine(DropToyAnim());
		}
	}

	IEnumerator DropToyAnim () {
		GetComponent<Animator>().SetBool("isDrop", true);
		yield return null;
		GetComponent<Animator>().SetBool("isDrop", false);
	}

	void DropToy () {
		Instantiate(newToy, gameObject.transform.position, mainCamera.transform.rotation);
		handsToy.GetComponent<Renderer>().enabled = false;
		ballCount -= 1;
	}

	void RendererOn () {
		handsToy.GetComponent<Renderer>().enabled = true;
	}

}
