/*
 * Spawns pedestrians and cops at nodes tagged PeopleNode that lie within a distance band around
 * the player. SpawnPeople scans the node array from a cursor k that persists between calls, so
 * consecutive spawns land on different nodes and the scan wraps to zero at the end. Start places
 * an initial batch close to the player. Update then spawns a further batch, gated by isSpawnTimer,
 * and SpawnTimer clears the flag five seconds later so the next batch can run.
 */
using UnityEngine;
using System.Collections;

public class PeopleSpawner:MonoBehaviour 
{
	public GameObject[] people;
	GameObject[] nodes;
	int k;
	public GameObject cop;
	GameObject player;
	int maxPeople;
	bool isSpawnTimer;


	void  Start (){
		nodes = GameObject.FindGameObjectsWithTag("PeopleNode");
		player = GameObject.FindGameObjectWithTag("Player");
		maxPeople = 15;
		for(int i=maxPeople; i>0; i--)
			SpawnPeople(Random.Range(1,3), 5);
	}
	void  Update (){
		if(!isSpawnTimer)
		{
			isSpawnTimer = true;
			// Random.Range with int arguments excludes the upper bound, so the type here is 1 or
			// 2.
			for(int i=maxPeople; i>0; i--)
				SpawnPeople(Random.Range(1,3), 50);
			StartCoroutine("SpawnTimer");

		}
	}


	/// <summary>
	/// Scans forward from k for the first node farther than distance but nearer than 100 units.
	/// Types 1 and 2 spawn a random prefab from people, type 3 spawns cop, and any other type only
	/// advances k. If no node qualifies, the loop runs to the end, k resets to 0 and nothing
	/// spawns.
	/// </summary>
	public void  SpawnPeople ( int type ,   float distance ){
		while(k < nodes.Length)
		{
			if(Vector3.Distance(nodes[k].transform.position, player.transform.position) > distance
			   && Vector3.Distance(nodes[k].transform.position, player.transform.position) < 100)
			{
				if( type == 1 || type == 2)
				{
					GameObject person = Instantiate(people[ Random.Range(0, people.Length) ], nodes[k].transform.position, this.transform.rotation);
					person.GetComponent<People>().peopleType = type;
					// Only civilian spawns count against maxPeople, and NewPeople adds one back.
					maxPeople -= 1;
				}
				if( type == 3)
				{
					GameObject person = Instantiate(cop, nodes[k].transform.position, this.transform.rotation);
					person.GetComponent<People>().peopleType = type;
				}
				k++;
				break;	
			}
			else
				k++;
		}
		if(k == nodes.Length)
			k = 0;
	}
	
	/// <summary>
	/// Swaps each element with a randomly chosen index, shuffling the array in place.
	/// </summary>
	void  MixArray ( GameObject[] array  ){
		for (int i = 0; i < array.Length; i++) {
			int r = Random.Range(0,array.Length);
			GameObject tmpObj = array[i];
			array[i] = array[r];
			array[r] = tmpObj;
		}
	}
	IEnumerator  SpawnTimer (){
		yield return new WaitForSeconds(5f);
		isSpawnTimer = false;
	}
	public void  NewPeople (){
		maxPeople += 1;
	}
}
