/*
 * Keeps GameManager.instance.nearSombreros in step with the sombreros inside this trigger. While
 * agentDisable is set, it switches off their obstacle avoidance when they enter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class NearCheck : MonoBehaviour
{

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<SombreroBehaviour>() != null)
        {
            SombreroBehaviour s = other.GetComponent<SombreroBehaviour>();
            GameManager.instance.nearSombreros.Add(other.gameObject);
            if (GameManager.instance.agentDisable) {
              s.DisableObstacleAvoidence();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<SombreroBehaviour>() != null)
        {
            // Avoidance is switched back on at exit whatever agentDisable is, so a sombrero
            // leaving the trigger always gets it back.
            other.GetComponent<SombreroBehaviour>().EnableObstacleAvoidence();
            GameManager.instance.nearSombreros.Remove(other.gameObject);
        }
    }
}
