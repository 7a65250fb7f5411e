/*
 * Walking hat behaviour: caches its NavMeshAgent in Start, lets callers switch the agent's
 * obstacle avoidance between high quality and none, and destroys the object on Die.
 */
using UnityEngine;
using UnityEngine.AI;

public class TestSombrero : MonoBehaviour
{
    NavMeshAgent agent;
    WaitForSeconds checkDelay;

    // Start is called before the first frame update
    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        checkDelay = new WaitForSeconds(0.5f);

    }

    public void EnableObstacleAvoidence()
    {
        // Skipped before Start has run, since agent is only assigned there.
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

    public void Die()
    {
        Disappear();
    }

    void Disappear()
    {
        Destroy(gameObject);
    }
}
