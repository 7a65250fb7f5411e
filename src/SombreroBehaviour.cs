/*
 * Controls one sombrero enemy, which either walks on the NavMesh or flies in an arc toward the
 * player's hat stack. When walking, it heads for one of four fixed target points, and CheckArrival
 * polls every half second; reaching the point costs the player score. A flight follows an
 * AnimationCurve over the straight line to the stack collider, and ends with StartWandering once
 * the height falls to 6.8 or below. Shooting, running over and arriving each end in Disappear,
 * which hides the object and removes it from the GameManager lists three seconds later. A stop on
 * the stack is handled by SetHatOn. An isGone flag makes sure only one of these endings scores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class SombreroBehaviour : MonoBehaviour
{
	public GameObject flatHat;
	public GameObject disappearCloud;
	public GameObject[] collectables;
	public AudioClip[] audioClips;
	private AudioSource audioSource;
	private AudioClip flapSound;
	private AudioClip bangSound;
	private AudioClip arriveSound;

	private AudioManager audioManager;
	private PlayerControl playerControl;
	private NavMeshAgent agent;
	private WaitForSeconds checkDelay;
	/// <summary>
	/// Must match the target points in Spawner.
	/// </summary>
	private Vector3[] targetPoints;
	private Vector3 targetDir;
	public AnimationCurve flightCurve;
	private Vector3 startPosition;
	private Vector3 targetPosition;
	private Vector3 linearPosition;
	
	private float flightSpeed = 8f;
	private float rotationSpeed = 400f;
	private float distance;
	private float curveHeight;
	/// <summary>
	/// Inverse of the flight distance; multiplied by the distance travelled, it maps the flight to
	/// 0–1 for the curve.
	/// </summary>
	private float streckFactor;


	public bool isFlying;
	private bool isGone;
	private float lerpFactor = 0f;
	private int shots;
	public int maxShots;
	/// <summary>
	/// Shot cooldown. GetShot sets it to 2, and CheckArrival lowers it by 1 every half second, so
	/// walking hats can be hit again after about one second.
	/// </summary>
	private float timer;
	/// <summary>
	/// One (start, end] interval per collectable inside 0–1, built from each collectable's
	/// spawnProbability.
	/// </summary>
	private Vector2[] spawnProbabilityRanges;
	public int price;

	private float standardSpeed;
	private Transform sombreroStack;
	private Transform sombreroCollider;
	private WaitForSeconds lifeTime;

	private void Awake()
	{
		// The ranges array must be sized before SetProbabilityRanges fills it, and collectables
		// must be assigned in the Inspector.
		spawnProbabilityRanges = new Vector2[collectables.Length];
		SetProbabilityRanges();

		agent = GetComponent<NavMeshAgent>();

		sombreroCollider = GameManager.instance.sombreroStackCollider;
		checkDelay = new WaitForSeconds(0.5f);

		// TargetPoints
		targetPoints = new Vector3[4] {new Vector3(108.7f, 7f, 103.53f),
													 new Vector3(169.82f, 7f, 169.92f),
													 new Vector3(175f, 7f, 41),
													 new Vector3(32, 7f, 175f) };

		audioSource = GetComponent<AudioSource>();
		flapSound = audioClips[0];
		bangSound = audioClips[1];
		arriveSound = audioClips[2];
		audioManager = GameManager.instance.GetComponent<AudioManager>();
		playerControl = GameManager.instance.player.GetComponent<PlayerControl>();
		sombreroStack = GameManager.instance.sombreroStack;
		// Starts polling at once; StartWandering and StartFlight stop this coroutine and replace
		// it.
		StartCoroutine(CheckArrival());
	}

	// Start runs after Spawner has set the level's speed.
	private void Start()
	{
		standardSpeed = agent.speed;
	}

	public void Freeze()
	{
		agent.speed = 0;
	}

	public void Play()
	{
		agent.speed = standardSpeed;
	}

	/// <summary>
	/// Stops every running coroutine, including a flight, and switches back to the NavMeshAgent. If
	/// the hat is not on the NavMesh, for example after landing outside it, the hat disappears
	/// instead of walking.
	/// </summary>
	public void StartWandering()
	{
		audioSource.Stop();
		StopAllCoroutines();
		isFlying = false;
		agent.enabled = true;
		
		if (agent.isOnNavMesh)
		{
			agent.destination = targetPoints[Random.Range(0, targetPoints.Length)];
			StartCoroutine(CheckArrival());
		}
		else
		{
			Disappear();
		}
	}

	/// <summary>
	/// Sets up the arc: the apex height is 20% of the straight distance. For a distance of 20,
	/// curveHeight is 4 and streckFactor is 0.05. The agent is turned off so it does not pull the
	/// transform back onto the mesh.
	/// </summary>
	public void StartFlight()
	{
		StopAllCoroutines();

		agent.enabled = false;
		startPosition = transform.position;
		targetPosition = sombreroCollider.position;
		targetDir = targetPosition - startPosition;
		linearPosition = startPosition;
		distance = targetDir.magnitude;
		curveHeight = distance * 0.2f;
		streckFactor = 1 / distance;
		targetDir.Normalize();
		PlayFlapSound();
		isFlying = true;
		StartCoroutine(Flight());
	}

	/// <summary>
	/// Moves a hidden point along the straight line at flightSpeed, then places the hat above it by
	/// the curve value. The curve is taken at the fraction already travelled, so with the numbers
	/// above, after 10 units it reads the curve at 0.5. Pitch rises with height.
	/// </summary>
	private void FlightStep()
	{
		linearPosition += targetDir * flightSpeed * Time.deltaTime;
		float distanceTraveled = (linearPosition - startPosition).magnitude;
		float curveValue = flightCurve.Evaluate(distanceTraveled * streckFactor) * curveHeight;
		Vector3 curveVector = linearPosition + new Vector3(0, curveValue, 0);
		transform.position = curveVector;
		transform.Rotate(Vector3.up * rotationSpeed * Time.deltaTime);
		audioSource.pitch = 1 + curveValue;
	}

	private IEnumerator Flight()
	{	
		// The flight has no end time; it ends only when the curve brings the hat down to 6.8 or
		// below, near the ground spawn height.
		while (transform.position.y > 6.8f)	
		{
			FlightStep();
			yield return null;
		}
		
		StartWandering();
    }
	

	/// <summary>
	/// Parents the hat to the stack and stops its coroutines, so it no longer moves on its own;
	/// SombreroStack then sets its local position.
	/// </summary>
	public void SetHatOn()
	{
		audioSource.Pause();
		StopAllCoroutines();
		transform.SetParent(sombreroStack);
		GameManager.instance.hatOnSombreros.Add(gameObject);
		GameManager.instance.ShowGameStatus();
	}
	
	/// <summary>
	/// Within the cooldown, hits are ignored. A hat whose price equals the level's normal price
	/// needs normalSombreroMaxShots hits; every other price dies on the first hit.
	/// </summary>
	public void GetShot()
	{
		if (timer <= 0f)
		{
			shots++;
			timer = 2f;
			PlayDieSound();

			GameObject disappear = Instantiate(disappearCloud);
			disappear.transform.position = transform.position + new Vector3(0, 1f, 0);
			if (price == GameManager.instance.currentLevel.normalSombreroPrice)
			{
				if (shots >= GameManager.instance.currentLevel.normalSombreroMaxShots)
				{
					Die();
				}
			}
			else
				Die();
		}
	}
	public void Die()
	{
		// The isGone guard makes sure each hat scores or costs points once, even if several
		// endings fire in the same moment.
		if (!isGone)
		{
			isGone = true;
			// Only a hat shot on the ground drops a collectable; a flying one plays the bang
			// instead.
			if (!isFlying)
			{
				LeaveCollectable();
				GameManager.instance.score += price;
			}
			else
			{
				GameManager.instance.score += price;
				PlayDieSound();

			}
			Disappear();
		}
	}

	public void GetRunOver()
	{
		if (!isGone)
		{
			isGone = true;
			if (!isFlying)
			{
				GameObject flat = Instantiate(flatHat);
				flat.transform.position = transform.position + new Vector3(0, 0, 0);
				// Running over a hat gives a fixed 15 points, whatever its price.
				GameManager.instance.score += 15;
				audioManager.PlayRunOverSound();

				// Explosion
				GameObject disappear = Instantiate(disappearCloud);
				disappear.transform.position = transform.position + new Vector3(0, 1f, 0);
				
				Disappear();
			}
		}
	}

	public void Arrive()
	{
		if (!isGone)
		{
			isGone = true;
			// Arrival costs the price only while score is unlocked and positive, so a score of 5
			// with price 10 falls to -5, while 0 stays at 0.
			if (!GameManager.instance.scoreLock)
			{
				if (GameManager.instance.score > 0)
				{
					GameManager.instance.score -= price;
					PlayArriveSound();
				}
			}
			GameObject disappear = Instantiate(disappearCloud);
			disappear.transform.position = transform.position + new Vector3(0, 1f, 0);
			Disappear();
		}
	}

	/// <summary>
	/// Draws once and spawns the first collectable whose interval holds the draw. A draw above the
	/// summed probabilities, or exactly 0, drops nothing.
	/// </summary>
	private void LeaveCollectable()
	{
		float dice = Random.value;

		// *Wichtig SpawnProbapility muss für jedes Objekt separat gesetzt werden, ansonsten ist die Wahr
		// scheinlichkeit auf Null gesetzt


		for (int i = 0; i < spawnProbabilityRanges.Length; i++)
		{
			if (dice > spawnProbabilityRanges[i].x && dice <= spawnProbabilityRanges[i].y)
			{
				GameObject collectable = Instantiate(collectables[i]);
				collectable.transform.position = transform.position;
				GameManager.instance.collectableList.Add(collectable);
				break;
			}
		}
	}

	private IEnumerator CheckArrival()
	{
		// Arrival counts once the hat is within 3 units of its destination.
		while ((agent.destination - transform.position).magnitude > 3f)
		{
			timer--;
			yield return checkDelay;
		}

		Arrive();
	}

	/// <summary>
	/// Hides the hat and turns off its collider and agent at once, but delays the destroy by 3
	/// seconds, so its AudioSource can finish playing.
	/// </summary>
	public void Disappear()
	{
		GetComponent<Renderer>().enabled = false;
		GetComponent<Collider>().enabled = false;
		agent.enabled = false;
		Invoke("RemoveThis", 3f);
	}

	/// <summary>
	/// Removes the hat from all three GameManager lists before destroying it, so no list holds a
	/// destroyed object.
	/// </summary>
	private void RemoveThis()
	{
		GameManager.instance.sombreroList.Remove(gameObject);
		GameManager.instance.nearSombreros.Remove(gameObject);
		GameManager.instance.hatOnSombreros.Remove(gameObject);
		GameManager.instance.ShowGameStatus();
		Destroy(gameObject);
	}

	public void EnableObstacleAvoidence()
	{
		// Both setters skip hats whose agent is off, such as flying or gone hats.
		if (agent != null && agent.enabled)
		{
			agent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
		}
	}

	public void DisableObstacleAvoidence()
	{
		if (agent != null && agent.enabled)
		{
			agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
		}
	}

	private void PlayFlapSound()
	{
		audioSource.clip = flapSound;
		audioSource.volume = 0.1f;
		audioSource.loop = true;
		audioSource.Play();
	}

	public void PlayDieSound()
	{
		audioSource.clip = bangSound;
		audioSource.loop = false;
		audioSource.pitch = 1f;
		audioSource.volume = 0.2f;
		audioSource.Play();
	}

	public void PlayArriveSound()
	{
		audioSource.pitch = 1f;
		audioSource.loop = false;
		audioSource.volume = 0.1f;
		audioSource.clip = arriveSound;
		audioSource.Play();
	}

	/// <summary>
	/// Lays the probabilities end to end: percentages 10 and 30 give (0, 0.1] and (0.1, 0.4]. A
	/// collectable with no probability set gets an empty interval.
	/// </summary>
	private void SetProbabilityRanges()
	{
		float offset = 0f;

		for (int i = 0; i < collectables.Length; i++)
		{
			float value = collectables[i].GetComponent<Collectable>().spawnProbability / 100f;
			Vector2 range = new Vector2(offset, offset + value);
			spawnProbabilityRanges[i] = range;
			offset += value;
		}
	}
}
