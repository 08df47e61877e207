/*
 * Hides every glass and brick piece when the scene starts and makes their mesh colliders convex;
 * brick colliders also become triggers.
 */
using UnityEngine;

public class GlassManager : MonoBehaviour {

	GameObject[] glass;
	GameObject[] brick;

	void Start () {
		glass = GameObject.FindGameObjectsWithTag("GlassPiece");
		brick = GameObject.FindGameObjectsWithTag("BrickPiece");
		for (int i = 0; i < glass.Length; i++) {
			glass[i].GetComponent<Renderer>().enabled = false;
			glass[i].GetComponent<MeshCollider>().convex = true;
		}
		for (int i = 0; i < brick.Length; i++) {
			// Each brick component is checked before use, so a tagged brick without a renderer or
			// collider is skipped; glass pieces are assumed to have both.
			if (brick[i].GetComponent<Renderer>()) {brick[i].GetComponent<Renderer>().enabled = false;}
			if (brick[i].GetComponent<MeshCollider>()) {
				brick[i].GetComponent<MeshCollider>().convex = true;
				brick[i].GetComponent<MeshCollider>().isTrigger = true;
			}
		}	
	}

	void Update () {
	
	}
}
