/*
 * Key 1 spawns one flying hat in front of target; key 2 spawns several walking hats at random
 * ground positions, each sent by NavMeshAgent toward target. Both come from one prefab carrying
 * both hat scripts, so spawning picks the mode by disabling the parts the other mode needs.
 */
using UnityEngine;
using UnityEngine.AI;

public class TestSpawner : MonoBehaviour
{
    public GameObject sombreroPrefab;
    Vector3[] spawnPoints;
    Vector3[] targetPoints;

    public Transform target;
    public Transform setOnTarget;
    public int minSpawnNumber = 2;
    public int maxSpawnNumber = 7;

    public void SpawnSombreros()
    {
        // The int overload excludes the upper bound, so the defaults give 2 to 6 hats.
        int count = Random.Range(minSpawnNumber, maxSpawnNumber);
        for(int i = 0; i < count; i++)
        {
            // Whole-number coordinates from -24 to 23.
            Vector3 position = new Vector3(Random.Range(-24, 24), 0.0f, Random.Range(-24, 24));
            GameObject newHat = Instantiate(sombreroPrefab);
            newHat.GetComponent<TestFlyingSombrero>().target = target;
            newHat.GetComponent<TestFlyingSombrero>().setOnTarget = setOnTarget;
            newHat.GetComponent<TestFlyingSombrero>().enabled = false;
            newHat.transform.position = position;
            NavMeshAgent agent = newHat.GetComponent<NavMeshAgent>();
            // Warp relocates the agent itself on the navigation mesh at the new position.
            agent.Warp(position);
            agent.destination = target.position;
        }
    }

    public void SpawnFlyingSombrero()
    {
        // 15 to 20 units ahead of target, 5 to 10 up, plus up to 5 in any direction.
        Vector3 position = target.position + target.forward * Random.Range(15f, 20f) + 
                          new Vector3(0.0f, Random.Range(5.0f, 10.0f), 0.0f) + 
                          Random.insideUnitSphere * 5.0f;
        GameObject newHat = Instantiate(sombreroPrefab);
        newHat.GetComponent<NavMeshAgent>().enabled = false;
        newHat.GetComponent<TestSombrero>().enabled = false;
        newHat.transform.position = position;
        newHat.GetComponent<TestFlyingSombrero>().target = target;
        newHat.GetComponent<TestFlyingSombrero>().setOnTarget = setOnTarget;
    }

    void Update()
    {
        if(Input.GetKeyDown("1"))
        {
            SpawnFlyingSombrero();
        }
        if(Input.GetKeyDown("2"))
        {
            SpawnSombreros();
        }
    }
}
