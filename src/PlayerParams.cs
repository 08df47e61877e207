/*
 * Tracks the player's health, money and wanted level, updates the HUD text, and handles death and
 * imprisonment. WantedUp maps accumulated points to a wanted level from 0 to 4. Every five seconds
 * Update has PeopleSpawner spawn enough cops to reach NeedCops for that level, less the living
 * cops found by tag. When Damage brings health to zero, the camera becomes a free physics body and
 * CameraFade later respawns the player in prison or at firstSpawn, resets health and wanted state,
 * and removes living cops.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityStandardAssets.Characters.FirstPerson;

public class PlayerParams:MonoBehaviour 
{
	GameObject player;
	GameObject mainCamera;
	public GameObject prisonDoor;
	GameObject carDoor;
	float playerHealth;
	float wantedTimer;
	public Transform firstSpawn;
	public Transform prisonSpawn;
	public AudioSource prisonAudio;
	int prisonTime;
	int playerMoney;
	int wantedLevel;
	int wantedPoints;
	public AudioClip prisonOpen;
	int maxCops;
	public Text healthText;
	public Text wantedText;
	public Text moneyText;
	public Text prisonText;
	bool isCopsTimer;
	bool isInCar;


	void  Start (){
		player = GameObject.FindGameObjectWithTag("Player");
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		playerHealth = 100;
		wantedTimer = 0;
		playerMoney = 100;
		wantedLevel = 0;
		wantedPoints = 0;
		prisonTime = 0;
		maxCops = 0;
		player.transform.position = firstSpawn.position;
		GetComponent<ScreenFade>().FadeOut();
	}
	void  Update (){
		if(!isCopsTimer)
		{
			isCopsTimer = true;
			// This is zero or negative when enough cops already exist, and the loop then spawns
			// nothing. Example: level 2 needs 3 cops, with 1 alive this gives 2 spawn calls,
			// though a call spawns nothing if no node is in range.
			maxCops = NeedCops() - CopsCount();
			for(int i=maxCops; i>0; i--)
				GetComponent<PeopleSpawner>().SpawnPeople(3,50);
			StartCoroutine("CopsSpawnTimer");
		}
	}
	void  FixedUpdate (){
		moneyText.text = playerMoney + "$";
		wantedText.text = wantedLevel + "/4";
	}
	public void  Damage (float damage, Vector3 hitForce ){
		// Hits after death are ignored, so CameraFade is not started twice, but the HUD below
		// still refreshes.
		if(playerHealth > 0)
		{
			// The integer Random.Range gives -5 to 4, so a hit of 10 removes between 5 and 14
			// health.
			playerHealth -= damage + Random.Range(-5, 5);
			if(playerHealth <= 0)
			{
				playerHealth = 0;
				GetComponent<Weapons>().DrawWeapon(0);
				player.GetComponent<FirstPersonController>().enabled = false;
				// Unparenting the camera and making its rigidbody non-kinematic lets it tumble
				// from the hit force, and CameraFade reverses each of these steps.
				mainCamera.transform.parent = null;
				mainCamera.GetComponent<BoxCollider>().isTrigger = false;
				mainCamera.GetComponent<Rigidbody>().isKinematic = false;
				mainCamera.GetComponent<Rigidbody>().AddForce(hitForce * 500);
				mainCamera.GetComponent<Rigidbody>().AddTorque(Random.Range(2f,5f), Random.Range(2f,5f) ,Random.Range(2f,5f), ForceMode.Impulse);
				StartCoroutine("CameraFade");
			}
	 	}
		healthText.text = Mathf.Round(playerHealth) + "%";
	}
	
	IEnumerator  CameraFade (){
		GetComponent<ScreenFade>().FadeIn();
		int i=20;
		// Twenty steps of 0.05 lower the global volume from 1 to 0 over five seconds.
		while(i > 0)
		{
			AudioListener.volume -= 0.05f;
			i--;
			yield return new WaitForSeconds(0.25f);
		}
		yield return new WaitForSeconds(3);
		// Runs only while SetInCar has recorded a car door, and happens before the player is
		// moved.
		if(isInCar && carDoor != null)
			carDoor.GetComponent<DoorTrigger>().PlayerFromCar();
		// Checked before wantedLevel is reset below, so the choice of prison uses the level at the
		// moment of death.
		if(wantedLevel > 0)
		{
			player.transform.position = prisonSpawn.position;
			StartCoroutine("PrisonTimer");
		}
		else
			player.transform.position = firstSpawn.position;
		AudioListener.volume = 1;
		playerHealth = 100;
		healthText.text = Mathf.Round(playerHealth) + "%";
		wantedLevel = 0;
		wantedPoints = 0;
		wantedTimer = 0;
		ClearAllCops();
		player.GetComponent<FirstPersonController>().enabled = true;
		mainCamera.transform.parent = player.transform;
		mainCamera.transform.localPosition = new Vector3(0,0,0);
		mainCamera.GetComponent<BoxCollider>().isTrigger = true;
		mainCamera.GetComponent<Rigidbody>().isKinematic = true;
		GetComponent<ScreenFade>().FadeOut();
	}
	
	public void  GetMoney ( int money  ){
		playerMoney += money;
	}
	public void  WantedUp (int points){
		wantedPoints += points;
		wantedTimer = 50;
		// Example: 12 points gives level 2. Above 200 points no branch matches, so the previous
		// level is kept.
		if(wantedPoints <= 0)
			wantedLevel = 0;
		if(wantedPoints > 0 && wantedPoints <= 10)
		   	wantedLevel = 1;
		if(wantedPoints > 10 && wantedPoints <= 30)
			wantedLevel = 2;
		if(wantedPoints > 30 && wantedPoints <= 80)
			wantedLevel = 3;
		if(wantedPoints > 80 && wantedPoints <= 200)
			wantedLevel = 4;
	}
	/// <summary>
	/// Cops wanted for levels 1 to 4 are 1, 3, 7 and 12, and any other level gets 0.
	/// </summary>
	int  NeedCops (){
		int cops = 0;
		switch(wantedLevel)
		{
	   	case 1:
		cops = 1;
			break;
		case 2:
			cops = 3;
			break;
		case 3:
			cops = 7;
			break;
		case 4:
			cops = 12;
			break;
		}
			return cops;
	}
	void  ClearAllCops (){
		GameObject[] people = GameObject.FindGameObjectsWithTag("People");
		for(int i=0; i<people.Length; i++)
		{		
			// Only living cops are destroyed, so dead cop bodies stay in the scene.
			if(people[i].GetComponent<People>().peopleType == 3 && !people[i].GetComponent<People>().GetIsDead())
				Destroy(people[i]);
		}

	}
	int  CopsCount (){
		int cops = 0;
		GameObject[] people = GameObject.FindGameObjectsWithTag("People");
		for(int i=0; i<people.Length; i++)
		{		
			if(people[i].GetComponent<People>().peopleType == 3 && !people[i].GetComponent<People>().GetIsDead())
				cops++;
		}
		return cops;
	}
	IEnumerator  AllCopsToMe (){
		// Waits one frame, then calls CopToMe on every type-3 person, alive or dead.
		yield return null;
		GameObject[] people = GameObject.FindGameObjectsWithTag("People");
		for(int i=0; i<people.Length; i++)
			if(people[i].GetComponent<People>().peopleType == 3)
				people[i].GetComponent<People>().CopToMe();
	}
	public int  GetWantedLevel (){
		return wantedLevel;
	}
	IEnumerator  CopsSpawnTimer (){
		yield return new WaitForSeconds(5);
		isCopsTimer = false;
	}
	public void  NewCop (){
		maxCops += 1;
	}
	public void  SpawnedCop (){
		maxCops -= 1;
	}
	IEnumerator  PrisonTimer (){
		prisonDoor.GetComponent<Door>().LockDoor();
		// The upper bound is exclusive, giving 72 to 119 days. The countdown includes 0, so 72
		// days takes 73 steps of 0.25 s, about 18.25 s.
		prisonTime = Random.Range(72,120);
		for(int i=prisonTime; i>=0; i--)
		{
			prisonText.text = i + " Days";
			yield return new WaitForSeconds(0.25f);
		}
		prisonAudio.PlayOneShot(prisonOpen);
		prisonDoor.GetComponent<Door>().UnlockDoor();
	}
	public void  SetInCar ( bool isCar  ,   GameObject doorObj  ){
		isInCar = isCar;
		carDoor = doorObj;
		// Clearing carDoor here keeps CameraFade from calling PlayerFromCar after the player has
		// left the car.
		if(!isCar)
			carDoor = null;
	}
	public bool  GetInCar (){
		return isInCar;
	}
	public bool  IsDead (){
		if(playerHealth > 0)
			return false;
		else
			return true;
	}
}
