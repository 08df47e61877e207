/*
 * Keeps birds around the player: every 5 seconds Update calls SpawnBird maxBirds times. Each
 * successful call spawns a bird at an AirNode between 10 and 200 units from the player and lowers
 * maxBirds by one. Bird calls NewBird to raise it again when it flies out of range.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BirdsSpawner : MonoBehaviour
{
    GameObject[] airNodes;
    public GameObject bird;
    GameObject player;
    int k;
    int maxBirds;
    bool isSpawnTimer;

    void Start()
    {
        airNodes = GameObject.FindGameObjectsWithTag("AirNode");
        player = GameObject.FindGameObjectWithTag("Player");
        maxBirds = 8;
    }

    void Update()
    {
        if (!isSpawnTimer)
        {
            isSpawnTimer = true;
            for (int i = maxBirds; i > 0; i--)
            {
                SpawnBird();
            }
            StartCoroutine(SpawnTimer());
        }
    }

    public void SpawnBird()
    {
        // Resumes from k and spawns at most one bird. If no node qualifies before the end of the
        // list, k wraps to 0 and nothing is spawned on this call.
        while (k < airNodes.Length)
        {
            if (Vector3.Distance(airNodes[k].transform.position, player.transform.position) > 10f && Vector3.Distance(airNodes[k].transform.position, player.transform.position) < 200f)
            {
                Instantiate(bird, airNodes[k].transform.position, transform.rotation);
                maxBirds--;
                k++;
                break;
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
    }

    IEnumerator SpawnTimer()
    {
        yield return new WaitForSeconds(5f);
        isSpawnTimer = false;
    }

    public void NewBird()
    {
        maxBirds++;
    }
}
