/*
 * Produces a recoilAccel value for other code to read. ShotRecoil holds it at 20 while the
 * coroutine loops, then sets it to -20, and after that Update eases it back toward zero.
 */
using UnityEngine;
using System.Collections;

public class TestRecoil : MonoBehaviour 
{
	float seconds;
	public float recoilAccel ;
	bool isRecoil;
	public float secondsDelay = 0.3f;
	public float recoilSpeed = 1;

	void  Start (){
	
	}
	void  Update (){
		if(!isRecoil)
			recoilAccel = Mathf.Lerp(recoilAccel, 0, Time.deltaTime * 10);
	}
	public void  ShotRecoil (){
		StartCoroutine("CoShotRecoil");
	}
	IEnumerator  CoShotRecoil (){
		recoilAccel = 0;
		seconds = 0;
		recoilSpeed = 4;
		while(seconds < secondsDelay)
		{
			isRecoil = true;
			// With the default secondsDelay of 0.3 the loop runs only once, because seconds grows
			// by 0.3 on each 0.1 s wait.
			seconds += 0.3f;
			recoilAccel = 20;
			yield return new WaitForSeconds(0.1f);
		}
		isRecoil = false;
		recoilAccel = -20;
		seconds = 0;
		recoilSpeed = 1;
	}
}
