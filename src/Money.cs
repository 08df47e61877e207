/*
 * When MoneyState runs, grants 2 to 19 money through PlayerParams and destroys the pickup.
 */
using UnityEngine;

public class Money : MonoBehaviour {

	GameObject scripts;

	void Start () {
		scripts = GameObject.FindGameObjectWithTag("Scripts");
	}

	void Update () {
	
	}

	public void MoneyState () {
		scripts.GetComponent<PlayerParams>().GetMoney(Random.Range(2, 20));
		Destroy(this.gameObject);
	}
}
