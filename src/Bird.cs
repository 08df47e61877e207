/*
 * Flies a bird between objects tagged "AirNode": each frame it moves forward at a random speed of
 * 15 to 20 and turns slowly toward destObj, choosing a new node once within 35 units. Beyond 200
 * units from the player it calls BirdsSpawner.NewBird and destroys itself.
 */
using UnityEngine;

public class Bird : MonoBehaviour
{
    GameObject gameScripts;
    GameObject player;
    GameObject[] airNodes;
    public GameObject destObj;
    int k;
    float speed;
    
    void Start ()
    {
        gameScripts = GameObject.FindGameObjectWithTag("Scripts");
        player = GameObject.FindGameObjectWithTag("Player");
        airNodes = GameObject.FindGameObjectsWithTag("AirNode");
        speed = Random.Range(15f, 20f);
        MixArray(airNodes);
        SetDestObj();
	}

    void Update()
    {
        transform.Translate(Vector3.forward * speed * Time.deltaTime);
        // A Slerp factor of 0.2 × deltaTime gives a gentle turn, so the bird arcs toward the node
        // while still moving forward.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(destObj.transform.position - transform.position), (0.2f * Time.deltaTime));
        if (Vector3.Distance(transform.position, destObj.transform.position) < 35f)
        {
            SetDestObj();
        }
        if (Vector3.Distance(transform.position, player.transform.position) > 200f)
        {
            gameScripts.GetComponent<BirdsSpawner>().NewBird();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Scans the shuffled nodes from k for one within 50 units and leaves k just past it, so
    /// successive calls walk the list. When the scan reaches the end, k wraps to 0 and a random
    /// node is chosen instead.
    /// </summary>
    public void SetDestObj()
    {
        while (k < airNodes.Length)
        {
            if (Vector3.Distance(transform.position, airNodes[k].transform.position) < 50f)
            {
                destObj = airNodes[k];
                k++;
                return;
            }
            else
            {
                k++;
            }
        }
        if (k == airNodes.Length)
        {
            k = 0;
        }
        destObj = airNodes[Random.Range(0, airNodes.Length)];
    }

    void MixArray(GameObject[] array)
    {
        // Swaps each slot with a randomly chosen slot, so each bird walks the nodes in its own
        // order.
        for (int i = 0; i < array.Length; i++)
        {
            int j = Random.Range(0, array.Length);
            GameObject temp = array[i];
            array[i] = array[j];
            array[j] = temp;
        }
    }
}
