/*
 * Passes particle hits from the beam to any struck object that has a SombreroBehaviour, by calling
 * its GetShot.
 */
using UnityEngine;
using UnityEngine.UI;


public class GunParticleCollision : MonoBehaviour
{

    private void OnParticleCollision(GameObject other)
    {
        if (other.GetComponent<SombreroBehaviour>() != null)
        {
            other.GetComponent<SombreroBehaviour>().GetShot();
        }
    }
}
