/*
 * Waypoint for bot cars; GetNextNode returns a random entry of nextNodes.
 */
using UnityEngine;

public class CarNode : MonoBehaviour
{
    public GameObject[] nextNodes;

    void Start ()
    {
		
	}

    void Update ()
    {
		
	}

    public GameObject GetNextNode()
    {
        return nextNodes[Random.Range(0, nextNodes.Length)];
    }
}
