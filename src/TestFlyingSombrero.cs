/*
 * Drives a hat that arcs through the air from its placed position toward setOnTarget, then becomes
 * a walking hat or is snapped onto target. Start caches the agent and waypoints and launches
 * Flight, which lifts a straight-line point by flightCurve each frame; once the hat sinks below y
 * -1, TestSombrero and the NavMeshAgent take over. Die, GetRunOver and Arrive change GameManager's
 * score and end in Disappear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class TestFlyingSombrero : MonoBehaviour
{
    public GameObject flatHat;
    public GameObject disappearCloud;

    public GameObject[] collectables;

    AudioManager audioManager;
    PlayerControl playerControl;

    NavMeshAgent agent;
    WaitForSeconds checkDelay;
    Vector3[] targetPoints;

    float speed = 8.0f;
    Vector3 targetDir;

    public Transform target;
    public Transform setOnTarget;

    public AnimationCurve flightCurve;
    float distance;
    float curveHeight;

    float rotationSpeed = 400.0f;

    Vector3 startPosition;
    float streckFactor;
    Vector3 linearPosition;
    Vector3 targetPosition;

    WaitForSeconds lifeTime;


    // Start is called before the first frame update
    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        checkDelay = new WaitForSeconds(0.5f);
        targetPoints = new Vector3[] {
            new Vector3(108.7f, 7.0f, 103.53f),
            new Vector3(169.82f, 7.0f, 169.92f),
            new Vector3(175.0f, 7.0f, 41f),
            new Vector3(32.0f, 7.0f, 175.0f)
        };

        audioManager = GameManager.instance.GetComponent<AudioManager>();
        StartFlight();
    }

    //===== Start and End ==============================================================

    public void StartFlight()
    {
        // Peak height of this flight's arc, drawn anew for each flight.
        curveHeight = Random.Range(5.0f, 10.0f);

        startPosition = transform.position;
        targetPosition = setOnTarget.position;
        targetDir = targetPosition - startPosition;

        linearPosition = startPosition;
        distance = targetDir.magnitude;
        // Turns distance travelled into the curve's 0-to-1 input: with distance 20, ten units
        // along evaluates the curve at 0.5.
        streckFactor = 1.0f / distance;
        // Normalized only after the magnitude is read, so each step moves exactly speed units per
        // second.
        targetDir.Normalize();

        StartCoroutine(Flight());
    }

    void StartWandering()
    {
        // Stops Flight first so two coroutines never drive the hat at once.
        StopAllCoroutines();
        agent.enabled = true;
        // The int overload excludes the upper bound, so any of the four points can be picked.
        agent.destination = targetPoints[Random.Range(0, targetPoints.Length)];
        StartCoroutine(CheckArrival());
    }

    //===== Update =====================================================================

    void DirectionStep()
    {
        // The straight-line point is kept apart from the arc so the added height never bends the
        // path; at 60 fps it advances about 0.13 units per frame.
        linearPosition += targetDir * speed * Time.deltaTime;

        float distanceTraveled = (linearPosition - startPosition).magnitude;
        float height = flightCurve.Evaluate(distanceTraveled * streckFactor) * curveHeight;
        transform.position = linearPosition + new Vector3(0.0f, height, 0.0f);
        transform.Rotate(Vector3.up * rotationSpeed * Time.deltaTime);
    }

    IEnumerator Flight()
    {
        // Ends only on height, so linearPosition keeps advancing past the target until the curve
        // brings the hat below y -1.
        while(transform.position.y > -1.0f)
        {
            DirectionStep();
            yield return null;
        }

        // Hands over to ground movement toward target.
        GetComponent<TestSombrero>().enabled = true;
        GetComponent<NavMeshAgent>().enabled = true;
        GetComponent<NavMeshAgent>().destination = target.position;
        enabled = false;
    }

    //===== Interactions ===============================================================

    public void SetHatOn()
    {
        StopAllCoroutines();
        // Parenting to target makes the hat follow it; agent and walking script are turned off so
        // nothing moves it away.
        transform.position = setOnTarget.position;
        transform.SetParent(target);
        GetComponent<NavMeshAgent>().enabled = false;
        GetComponent<TestSombrero>().enabled = false;
        enabled = false;
        print("Hat On: " + transform.position.ToString());
    }

    public void Die()
    {
        // Values 0 to 49 out of 0 to 99 drop a collectable, a 50 percent chance.
        if(Random.Range(0, 100) < 50)
        {
            LeaveCollectable();
        }
        GameManager.instance.score += 5;
        Disappear();
    }

    public void GetRunOver()
    {
        GameObject newHat = Instantiate(flatHat);
        newHat.transform.position = transform.position + new Vector3(0.0f, 0.0f, 0.0f);
        GameManager.instance.score += 15;
        audioManager.PlayRunOverSound();
        Disappear();
    }

    public void Arrive()
    {
        // Costs 5 points only when the score is unlocked and positive.
        if(!GameManager.instance.scoreLock && GameManager.instance.score > 0)
        {
            GameManager.instance.score -= 5;
            audioManager.PlayLaCucarachaSound();
        }
        Disappear();
    }

    void LeaveCollectable()
    {
        var pick = collectables[Random.Range(0, collectables.Length)];
        var newCollectable = Instantiate(pick);
        newCollectable.transform.position = transform.position;
        GameManager.instance.collectableList.Add(newCollectable);
    }

    IEnumerator CheckArrival()
    {
        // Polls every 0.5 seconds, reusing the cached wait, until within 3 units of the
        // destination.
        while((agent.destination - transform.position).magnitude > 3.0f)
        {
            yield return checkDelay;
        }
        Arrive();
    }

    void Disappear()
    {
        // Removed from both GameManager lists before Destroy so they keep no destroyed object.
        GameManager.instance.sombreroList.Remove(gameObject);
        GameManager.instance.nearSombreros.Remove(gameObject);
        GameManager.instance.ShowGameStatus();
        GameObject cloud = Instantiate(disappearCloud);
        cloud.transform.position = transform.position + new Vector3(0.0f, 1.0f, 0.0f);
        Destroy(gameObject);
    }

    public void EnableObstacleAvoidence()
    {
        // agent is set only in Start, so calls made before it do nothing.
        if(agent != null)
        {
            agent.obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        }
    }

    public void DisableObstacleAvoidence()
    {
        if(agent != null)
        {
            agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
        }
    }

}
