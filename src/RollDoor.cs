/*
 * Slides a door each frame at 0.4 units per second toward either its start position or a point
 * offset by zOffset along its up direction, depending on the closed flag. The public methods only
 * set that flag, so a door reverses mid-travel if the flag changes.
 */
using UnityEngine;

public class RollDoor:MonoBehaviour
{
	Vector3 startPos;
	Vector3 endPos;
	public float zOffset;
	bool closed = true;
	void  Start (){
		startPos = transform.localPosition;
		endPos = startPos + transform.up * zOffset;
	}
	void  Update (){
		if(!closed)
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, endPos, Time.deltaTime * 0.4f);		
		else
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, startPos, Time.deltaTime * 0.4f); 
	}
	public void  DoorState (){
		closed = !closed;
	}
	public void  OpenDoor (){
		closed = false;
	}
	public void  CloseDoor (){
		closed = true;
	}
}
