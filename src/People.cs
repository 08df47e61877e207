/*
 * Runs a pedestrian, bum or cop on a NavMeshAgent as a mode machine. Walkers roam between random
 * PeopleNode objects, and hit pedestrians flee to a node while screaming. Bums and cops chase the
 * player and stop to punch within 4 units. HitMe takes damage from hit boxes, punches, cars and
 * burps: at zero health it kills with a ragdoll and a money drop, and a strong hit knocks the body
 * down before it stands again. Pedestrians and bums ask PeopleSpawner for a replacement when they
 * die or stray beyond 100 units from the player.
 */
using System;
using UnityEngine;
using System.Collections;

public class People : MonoBehaviour
{
    public int peopleType = 1; //1 - pedestrian; 2 - bum; 3 - cops;

    Animator anim;
	UnityEngine.AI.NavMeshAgent agent;
	GameObject gameScripts;
	/// <summary>
	/// SetDestObj picks from these, so at least one PeopleNode must exist.
	/// </summary>
	GameObject[] nodes;
	GameObject player;
	public GameObject destObj;
	public GameObject peopleBody;
	public GameObject money;

	int peopleMode; // -1 - dead; 0 - idle; 1 - go; 2 - run from me; 3 - run to me; 4 - hit me;
	int peopleWeapon; // 0 - none
	float peopleHealth; // 100
	float peopleSpeed;

	bool isDead;
	bool isHitTimer;
	bool isScream;
	bool isFallen;

	public AudioClip[] punches;
	public AudioClip[] screams;
	public AudioClip[] policeScreams;
	public AudioClip[] laughs;

	/// <summary>
	/// Every rigidbody in the hierarchy, the root's own included. They stay kinematic while
	/// animated and are released by PhysOn for ragdoll physics.
	/// </summary>
	Rigidbody[] phChild;

    void Start()
    {
        gameScripts = GameObject.FindGameObjectWithTag("Scripts");
        nodes = GameObject.FindGameObjectsWithTag("PeopleNode");
		player = GameObject.FindGameObjectWithTag("Player");
		anim = gameObject.GetComponent<Animator>();
		agent = gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>();
		agent.speed = peopleSpeed;
		peopleHealth = 100;
		peopleSpeed = UnityEngine.Random.Range(1.8f, 2.5f);
		peopleMode = 1;
		// Rigidbodies are gathered before PhysOff, and a node is chosen before SetWalk, which
		// applies peopleSpeed to the agent.
		phChild = gameObject.GetComponentsInChildren<Rigidbody>();
		PhysOff();
		SetDestObj();
		SetWalk();
		if (peopleType == 3) {
			SetRunToMe();
		}
    }

    void Update()
    {
    	// Zeroes the body's local Y rotation every frame and keeps X and Z, so the model faces
    	// along the root.
    	peopleBody.transform.localRotation = Quaternion.Euler(new Vector3(peopleBody.transform.localEulerAngles.x, 0, peopleBody.transform.localEulerAngles.z));
    	if (peopleMode == 1) {
			// Within 2 units of its node a walker picks another random node, which may be the same
			// one.
			if (Vector3.Distance(transform.position, destObj.transform.position) < 2) {
				SetDestObj();
			}
    	}
    	if (peopleMode == 2) {
    		// A flee ends at its node and the person goes back to walking.
    		if (Vector3.Distance(transform.position, destObj.transform.position) < 2) {
				SetWalk();
				SetDestObj();
			}
			// isScream lets only one scream play per 2 to 4 second timer.
			if (isScream == false) {
				isScream = true;
				StartCoroutine(ScreamTimer());
			}
    	}
    	// isFallen suspends chasing and attacking while the body is ragdolled.
    	if ((peopleMode == 3) && (isFallen == false)) {
    		if (!isDead) {
    			// The destination is refreshed every frame because the target keeps moving.
    			agent.SetDestination(destObj.transform.position);
    		}
    		// Unarmed chasers switch to attacking inside 4 units and return to the chase beyond
    		// 4.5. The 0.5 gap stops them from flipping modes every frame at the boundary.
    		if ((peopleWeapon == 0) && (Vector3.Distance(transform.position, destObj.transform.position) < 4)) {
    			SetHitMe();
    		}
    		if ((peopleType == 3) && (isScream == false)) {
    			isScream = true;
				StartCoroutine(CopsScreamTimer());
    		}
    	}
    	if ((peopleMode == 4) && (isFallen == false)) {
    		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(destObj.transform.position - transform.position), 4f * Time.deltaTime);
    		if (isHitTimer == false) {
    			isHitTimer = true;
    			// isHitTimer stays true until EndAttack or SetRunToMe clears it, so only one swing
    			// starts at a time.
    			StartCoroutine("HitTimer");
    		}
    		if (Vector3.Distance(transform.position, destObj.transform.position) > 4.5f) {
    			SetRunToMe();
    		}
    	}
    	// Beyond 100 units the person is removed. Only pedestrians and bums are replaced, and
    	// isDead blocks a second replacement before Destroy takes effect.
    	if ((Vector3.Distance(transform.position, player.transform.position) > 100) && (isDead == false)) {
    		if ((peopleType == 1) || (peopleType == 2)) {
    			gameScripts.GetComponent<PeopleSpawner>().NewPeople();
    		}
			isDead = true;
			Destroy(gameObject);
	    }
    }

    public void SetIdle () {
    	peopleMode = 0;
    	agent.Stop();
			anim.SetBool("isIdle", true);
			anim.SetBool("isWalk", false);
			anim.SetBool("isRun", false);
    }

    public void SetWalk () {
    	peopleMode = 1;
    	agent.speed = peopleSpeed;
    	agent.Resume();
			anim.SetBool("isIdle", false);
			anim.SetBool("isWalk", true);
			anim.SetBool("isRun", false);
    }

    public void SetRunFromMe () {
    	peopleMode = 2;
    	// Running is 2.5 times walking speed: a walker at 2.0 runs at 5.0.
    	agent.speed = peopleSpeed * 2.5f;
    	agent.Resume();
			anim.SetBool("isIdle", false);
			anim.SetBool("isWalk", false);
			anim.SetBool("isRun", true);
			// The flee target is simply a random node.
			SetDestObj();
    }

    public void SetRunToMe () {
    	peopleMode = 3;
    	agent.speed = peopleSpeed * 2.5f;
    	agent.Resume();
			anim.SetBool("isIdle", false);
			anim.SetBool("isWalk", false);
			// Clearing isHit ends an attack pose, and resetting isHitTimer lets the next attack
			// start a fresh swing.
			anim.SetBool("isHit", false);
			anim.SetBool("isRun", true);
			destObj = player;
			isHitTimer = false;
    }

    public void SetHitMe () {
    	peopleMode = 4;
    	agent.Stop();
			anim.SetBool("isIdle", true);
			anim.SetBool("isWalk", false);
			anim.SetBool("isRun", false);
    }

    public void CopToMe () {
    	if (!isDead) {
    		SetRunToMe();
    	}
    }

    public void SetDestObj () {
    	// The integer Range excludes its upper bound, so every index of nodes can be picked.
    	destObj = nodes[UnityEngine.Random.Range(0, nodes.Length)];
    	agent.SetDestination(destObj.transform.position);
    }

    public void PhysOn () {
		for (int i = 0; i < phChild.Length; i++) {
			phChild[i].isKinematic = false;
		}
    }

    public void PhysOff () {
		for (int i = 0; i < phChild.Length; i++) {
			phChild[i].isKinematic = true;
		}
    }

    //isStrong - фуфел для машин
    public void HitMe (float hitPower, bool isGun, bool isStrong, GameObject hitObject) {
		// Health drops on every call, but the death branch runs only once because of isDead.
		peopleHealth -= hitPower;
		if ((peopleHealth <= 0) && (isDead == false)) {
			peopleMode = -1;
			agent.Stop();
			agent.speed = 0;
			anim.enabled = false;
			PhysOn();
			// Drops 0 to 2 money pickups 2 units above the body, each given an upward impulse and
			// a spin.
			int randMoney = UnityEngine.Random.Range(0, 3);
			for (int i = 0; i < randMoney; i++) {
				GameObject newMoney = Instantiate(money, new Vector3(transform.position.x, transform.position.y + 2, transform.position.z), transform.rotation);
				newMoney.GetComponent<Rigidbody>().AddForce(transform.up * 1, ForceMode.Impulse);
				newMoney.GetComponent<Rigidbody>().AddTorque(5,5,5, ForceMode.Impulse);
			}
			isDead = true;
			// Wanted level rises when the player dealt the blow or was this person's target.
			if ((hitObject == player) || (destObj == player)) {
				gameScripts.GetComponent<PlayerParams>().WantedUp(10);
			}
			StartCoroutine(PeopleDeath());
		}
		if (isDead == false) {
			// A hit with a source makes pedestrians flee. Bums and cops chase instead, and
			// SetRunToMe always targets the player. Cars and hit-box collisions pass null, so they
			// only knock the person down.
			if (hitObject != null) {
				if (peopleType == 1) {
					SetRunFromMe();
				}
				if (peopleType == 2) {
					SetRunToMe();
				}
				if (peopleType == 3) {
					SetRunToMe();
				}
			}
			if (isStrong) {
				isFallen = true;
				agent.Stop();
				
					anim.SetBool("isIdle", false);
					anim.SetBool("isWalk", false);
					anim.SetBool("isHit", false);
					anim.SetBool("isRun", false);
				
				// A strong hit ragdolls the body, and StandUpTimer revives it after about 2
				// seconds.
				RagdollHelper rh = GetComponent<RagdollHelper>();
				rh.ragdolled = true;
				PhysOn();

				if (isDead == false) {
					StartCoroutine(StandUpTimer());
				}
			}
		}
    }

    public void PlayerDamage () {
		// Deals a punch only within 4 units of the target and only while unarmed.
		if (Vector3.Distance(transform.position, destObj.transform.position) <= 4) {
			if ((destObj.GetComponent<CharacterController>()) && (peopleWeapon == 0)) {
				// A target with a CharacterController is the player and takes 20 damage pushed
				// along this person's forward direction.
				gameScripts.GetComponent<PlayerParams>().Damage(20, transform.forward);
				GetComponent<AudioSource>().PlayOneShot(punches[UnityEngine.Random.Range(0, punches.Length)], 2.5f);
			}
			if ((destObj.GetComponent<People>()) && (!destObj.GetComponent<People>().isDead) && (peopleWeapon == 0)) {
				// This person is passed as the hit source, so a punched person reacts to being
				// hit.
				destObj.GetComponent<People>().HitMe(20, false, false, gameObject);
				GetComponent<AudioSource>().PlayOneShot(punches[UnityEngine.Random.Range(0, punches.Length)], 2.5f);
			}
		}
    }

    IEnumerator HitTimer () {
    	anim.SetBool("isIdle", false);
		anim.SetBool("isHit", true);
    	// The integer Range returns 0 or 1, which picks between the two attack animations.
    	switch (UnityEngine.Random.Range(0, 2)) {
    		case 0: anim.SetFloat("hitType", 0); break;
    		case 1: anim.SetFloat("hitType", 1); break;
    	}	
    	yield return null;
    }

    void EndAttack () {
    	// Returns to the idle pose and clears isHitTimer so Update can start the next swing while
    	// still in range.
    	anim.SetBool("isIdle", true);
		anim.SetBool("isHit", false);
    	isHitTimer = false;
    }

    IEnumerator PeopleDeath () {
      
      // The replacement is requested after 10 seconds and the body is removed 25 seconds later, 35
      // seconds after death.
      yield return new WaitForSeconds(10);
      if ((peopleType == 1) || (peopleType == 2)) {
    		gameScripts.GetComponent<PeopleSpawner>().NewPeople();
    	}

      yield return new WaitForSeconds(25);
      Destroy(gameObject);
    }

    void OnTriggerEnter(Collider other){
    	if (other.gameObject.tag == "Car") {
    		// A car deals 10 damage as a strong hit with no source, so the person falls but
    		// neither flees nor chases.
    		this.HitMe(10, false, true, null);
    	}
    }

    public bool GetIsDead () {
			return isDead;
		}

		IEnumerator ScreamTimer () {
			GetComponent<AudioSource>().PlayOneShot(screams[UnityEngine.Random.Range(0, screams.Length)], 3f);
			yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 4f));
			isScream = false;
		}

		IEnumerator CopsScreamTimer () {
			GetComponent<AudioSource>().PlayOneShot(policeScreams[UnityEngine.Random.Range(0, policeScreams.Length)], 3f);
			yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 4f));
			isScream = false;
		}

		IEnumerator StandUpTimer () {
			// isDead is checked again because the person may have been killed while lying down.
			yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 2.1f));
			if (isDead == false) {
				RagdollHelper rh = GetComponent<RagdollHelper>();
				rh.ragdolled = false;
				PhysOff();
			}
		}

		void ToLive () {
			// Restores the movement for the current mode. Attackers resume the chase so the
			// distance is checked again, and mode -1 matches no case.
			isFallen = false;
			switch (peopleMode) {
				case 0:
					SetIdle();
				break;
				case 1:
					SetWalk();
				break;
				case 2:
					SetRunFromMe();
				break;
				case 3:
					SetRunToMe();
				break;
				case 4:
					SetRunToMe();
				break;
			}
		}

		public void BurpReaction (GameObject obj) {
			StartCoroutine(StartBurpReaction(obj));
		}

		IEnumerator StartBurpReaction (GameObject obj) {
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.3f, 1f)); 
			// After 0.3 to 1 seconds there is a 1 in 5 chance of a zero-damage HitMe with obj as
			// the source, which triggers fleeing or chasing; otherwise the person laughs.
			if (UnityEngine.Random.Range(0, 5) == 0) {
				this.HitMe(0, false, false, obj);
			} else {
				GetComponent<AudioSource>().PlayOneShot(laughs[UnityEngine.Random.Range(0, laughs.Length)], 0.5f);
			}
		}
}
