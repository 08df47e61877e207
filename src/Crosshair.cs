/*
 * Draws a screen-centred crosshair with IMGUI: a dot plus, optionally, four arms pushed outward by
 * crossOffset pixels. A recoil coroutine widens the arms in jumps, and Update eases them back
 * toward 20 whenever no recoil is running. The show flags are static and so shared by every
 * instance. Drawing is skipped while the Pause component on the same object reports a pause.
 */
using UnityEngine;
using System.Collections;

public class Crosshair : MonoBehaviour {
	
	private Texture2D crosshairDot;
	
	private Texture2D crosshairUp;
	
	private Texture2D crosshairRight;

	private Texture2D crosshairDown;
	
	private Texture2D crosshairLeft;
	
	public static bool dotShow;
	
	public static bool crossShow;
	
	/// <summary>
	/// Pixel distance of each arm from the screen centre; 20 is the resting spread.
	/// </summary>
	private float crossOffset = 20;
	
	private float recoilOffset = 100;
	
	private bool isRecoil;
	
	// Use this for initialization
	void Start () {
		dotShow = true;
		
		crosshairDot = Resources.Load<Texture2D> ("Crosshair_Dot");
		
		crosshairUp = Resources.Load<Texture2D> ("CrosshairUp");
		
		crosshairRight = Resources.Load<Texture2D> ("CrosshairRight");
		
		crosshairDown = Resources.Load<Texture2D> ("CrosshairDown");
		
		crosshairLeft = Resources.Load<Texture2D> ("CrosshairLeft");
	}
	
	// Update is called once per frame
	void Update () {
		if (!isRecoil) { 
			// Exponential easing: at 60 fps each frame closes about 8% of the gap to 20, so a
			// spread of 100 shrinks smoothly rather than snapping back.
			crossOffset = Mathf.Lerp (crossOffset, 20f, Time.deltaTime * 5);
		}
	}
	
	void OnGUI () {
		if (!this.GetComponent <Pause>().isPause) {
			if (dotShow) { 
				GUI.DrawTexture (new Rect (Screen.width / 2 - crosshairDot.width / 2, Screen.height / 2 - crosshairDot.height / 2, crosshairDot.width, crosshairDot.height), crosshairDot);
			}
			if (crossShow) {
				// GUI y grows downward, so subtracting the offset moves the up arm above the
				// centre.
				GUI.DrawTexture (new Rect (Screen.width / 2 - crosshairUp.width / 2, Screen.height / 2 - crosshairUp.height / 2 - crossOffset, crosshairUp.width, crosshairUp.height), crosshairUp);
				
				GUI.DrawTexture (new Rect (Screen.width / 2 - (crosshairRight.width / 2) + crossOffset, Screen.height / 2 - crosshairRight.height / 2, crosshairRight.width, crosshairRight.height), crosshairRight);
				
				GUI.DrawTexture (new Rect (Screen.width / 2 - crosshairDown.width / 2, Screen.height / 2 - crosshairDown.height / 2 + crossOffset, crosshairDown.width, crosshairDown.height), crosshairDown);
				
				GUI.DrawTexture (new Rect (Screen.width / 2 - (crosshairLeft.width / 2) - crossOffset, Screen.height / 2 - crosshairLeft.height / 2, crosshairLeft.width, crosshairLeft.height), crosshairLeft);
			}
		}
	}
	
	public void StartCrossRecoil () {
		StartCoroutine (CrossRecoil());
	}

	IEnumerator CrossRecoil () {
		isRecoil = true;
		// From 20 the offset goes 40, 60, 80, 100 and stops; a start of 30 ends at 110, since the
		// test runs before each jump.
		while (crossOffset < recoilOffset) {
			crossOffset += 20;
			yield return new WaitForSeconds (0.01f);
		}
		isRecoil = false;
	}
	
	public void SetCrosshireDot () {
		dotShow = true; crossShow = false;
	}
	
	public void SetCrosshireCross () {
		dotShow = true; crossShow = true;	
	}
}
