/*
 * Opens every listed roll door when a collider tagged Player enters this trigger, and closes them
 * all when it leaves. Other colliders are ignored.
 */
using UnityEngine;

public class RollDoorTrigger : MonoBehaviour 
{
	/// <summary>
	/// Each entry must carry a RollDoor component.
	/// </summary>
	public GameObject[] rollDoors;


	void  Start (){
	
	}
	void  Update (){
	
	}
	void  OnTriggerEnter ( Collider other  ){
		if(other.gameObject.tag == "Player")
		{
			for(int i=0; i<rollDoors.Length; i++)
				rollDoors[i].GetComponent<RollDoor>().OpenDoor();
		}
	}
	void  OnTriggerExit ( Collider other  ){
		if(other.gameObject.tag == "Player")
		{
			for(int i=0; i<rollDoors.Length; i++)
				rollDoors[i].GetComponent<RollDoor>().CloseDoor();
		}
	}
}
