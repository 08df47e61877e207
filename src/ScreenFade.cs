/*
 * Draws a full-screen black texture whose alpha rises toward opaque after FadeIn or falls toward
 * clear after FadeOut. The rate is 0.25 per second, so a full fade takes about four seconds. Both
 * fading and drawing stop while the Pause component on this object reports a pause.
 */
using UnityEngine;

public class ScreenFade:MonoBehaviour 
{
	Texture2D fullTexture;
	Color colorBlack = Color.black;
	bool isFading;
	int fadeMode;

	
	void  Start (){
		// Fill texture
		Texture2D texture = new Texture2D( 1, 1 );
		texture.filterMode = FilterMode.Point;
		texture.SetPixel( 0, 0, colorBlack );
		texture.Apply();
		fullTexture = texture;

		// The alpha is cleared only after the pixel is written, so the texture stays opaque black
		// and GUI.color alone controls how transparent the overlay is.
		colorBlack.a = 0;
	}
	void  Update (){
		if(!GetComponent<Pause>().isPause && fadeMode == 1 && colorBlack.a < 1)
			colorBlack.a += 1 * Time.deltaTime * 0.25f;
		if(!GetComponent<Pause>().isPause && fadeMode == 2 && colorBlack.a > 0)
			colorBlack.a -= 1 * Time.deltaTime * 0.25f;
	}
	void  OnGUI (){
		if(!GetComponent<Pause>().isPause)
		{
			GUI.color = colorBlack;
			GUI.DrawTexture( new Rect(0, 0, Screen.width, Screen.height), fullTexture, ScaleMode.StretchToFill, true );
		}
	}
	public void  FadeIn (){
		colorBlack.a = 0;
		fadeMode = 1;
	}
	public void  FadeOut (){
		colorBlack.a = 1;
		fadeMode = 2;
	}
}
