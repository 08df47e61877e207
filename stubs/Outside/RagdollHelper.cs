// Stand-in for the RagdollHelper script (not its code): ragdolled turns the object's Animator off; turning it back
// on stands for the get-up animation, after which ToLive is sent to the object a second later.
using UnityEngine;
using System.Collections;

public class RagdollHelper : MonoBehaviour {

	bool isRagdolled;

	public bool ragdolled {
		get { return isRagdolled; }
		set {
			isRagdolled = value;
			GetComponent<Animator>().enabled = !value;
			if (!value) {
				StartCoroutine(GetUp());
			}
		}
	}

	IEnumerator GetUp () {
		yield return new WaitForSeconds(1);
		gameObject.SendMessage("ToLive");
	}
}
