/*
 * Creates sombreros for a level: walking ones at three fixed ground points with the level's price,
 * hit count and speed, and a flying one in front of the target that arcs onto the stack. Each new
 * hat is added to GameManager's sombrero list, and the game status is refreshed.
 */
using UnityEngine;
using UnityEngine.AI;

public class Spawner : MonoBehaviour
{
	private Level currentLevel;
	public GameObject sombreroPrefab;

	public int minSpawnNumber = 2;
	public int maxSpawnNumber = 7;

	public Transform target;

	private Transform player;
	Vector3[] spawnPoints;
	Vector3[] targetPoints;

	private void Start()
	{
		player = GameManager.instance.player.transform;
		// Ground spawn points sit at a height of 6.9, below the 6.8 landing check threshold used
		// in SombreroBehaviour only by 0.1.
		spawnPoints = new Vector3[3] {	new Vector3(40.5f, 6.9f, 25.6f),
													new Vector3(17.2f, 6.9f, 13.6f),
													new Vector3(58, 6.9f, 12) };

		targetPoints = new Vector3[4] {new Vector3(108.7f, 7f, 103.53f), 
													 new Vector3(169.82f, 7f, 169.92f),
													 new Vector3(175f, 7f, 41),
													 new Vector3(32, 7f, 175f) };
	}

	/// <summary>
	/// Reads the current level from GameManager; the other spawn methods rely on this call having
	/// set currentLevel.
	/// </summary>
	public void Spawn()
	{
		currentLevel = GameManager.instance.currentLevel;

		// Normale Sombreros
		SpawnSombreros(currentLevel.normalSombreroSpawnRate);

		// Rote Sombreros wenn vorhanden
		if (currentLevel.redSombreroSpawnRate > 0)
		{
			SpawnRedSombreros(currentLevel.redSombreroSpawnRate);
		}
	}

	public void SpawnSombreros(int spawnRate)
	{
		for (int i = 0; i < spawnRate; i++)
		{
			// Random.Range with int arguments excludes the upper bound, so each of the three
			// points can be picked.
			Vector3 spawnPos = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)];
			GameObject sombrero = Instantiate(sombreroPrefab);
			sombrero.transform.position = spawnPos;
			// A price equal to the level's normal price is what makes a hat need several shots in
			// SombreroBehaviour.GetShot.
			sombrero.GetComponent<SombreroBehaviour>().price = currentLevel.normalSombreroPrice;
			sombrero.GetComponent<SombreroBehaviour>().maxShots = currentLevel.normalSombreroMaxShots;
			NavMeshAgent agent = sombrero.GetComponent<NavMeshAgent>();
			// Warp places the agent on the NavMesh at the spawn point; setting the transform alone
			// would not move the agent.
			agent.Warp(spawnPos);
			agent.speed = currentLevel.normalSombreroSpeed;
			GameManager.instance.sombreroList.Add(sombrero);
			// Called after the speed is set, and before the hat's own Start stores that speed as
			// its standard speed.
			sombrero.GetComponent<SombreroBehaviour>().StartWandering();
		}

		GameManager.instance.ShowGameStatus();
	}

	public void SpawnRedSombreros(int spawnRate)
	{
		for (int i = 0; i < spawnRate; i++)
		{
			Vector3 spawnPos = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)];
			GameObject sombrero = Instantiate(sombreroPrefab);
			sombrero.transform.position = spawnPos;
			// Accessing material creates a per-object copy, so only this hat turns red.
			sombrero.GetComponent<Renderer>().material.color = Color.red;
			sombrero.GetComponent<SombreroBehaviour>().price = currentLevel.redSombreroPrice;
			sombrero.GetComponent<SombreroBehaviour>().maxShots = currentLevel.redSombreroMaxShots;
			NavMeshAgent agent = sombrero.GetComponent<NavMeshAgent>();
			agent.Warp(spawnPos);
			agent.speed = currentLevel.redSombreroSpeed;
			GameManager.instance.sombreroList.Add(sombrero);
			sombrero.GetComponent<SombreroBehaviour>().StartWandering();
		}

		GameManager.instance.ShowGameStatus();
	}

	/// <summary>
	/// Places the hat 20 to 25 units ahead of the target, forces y to 10, then adds 10 plus a
	/// random offset of up to 5 units. That puts the start height between 15 and 25, well above the
	/// 6.8 landing height.
	/// </summary>
	public void SpawnFlyingSombrero()
	{
		Vector3 spawnPos = target.position + target.forward * Random.Range(20f, 25f);
		spawnPos.y = 10;
		spawnPos += new Vector3(0, 10f, 0) + Random.insideUnitSphere * 5;

		GameObject sombrero = Instantiate(sombreroPrefab);
		sombrero.GetComponent<Renderer>().material.color = Color.green;
		// A price of 25 differs from normal prices unless a level uses 25, so such a hat dies on
		// its first hit.
		sombrero.GetComponent<SombreroBehaviour>().price = 25;
		sombrero.GetComponent<SombreroBehaviour>().maxShots = currentLevel.normalSombreroMaxShots;
		GameManager.instance.sombreroList.Add(sombrero);
		// Sets GameManager's flying-sombrero interval to a random whole number from 60 to 89.
		GameManager.instance.flyingSombreroSiesta = Random.Range(60, 90);
		sombrero.transform.position = spawnPos;
		sombrero.GetComponent<SombreroBehaviour>().StartFlight();
	}
}
