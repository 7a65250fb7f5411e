/*
 * Handles the player touching trigger colliders. A collectable applies its effect, takes its price
 * from score and disappears. A sombrero is run over while agentDisable is set; otherwise it costs
 * one life.
 */
using UnityEngine;
using UnityEngine.UI;


public class PlayerTouchCheck : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Collectable>() != null)
        {
            Collectable c = other.GetComponent<Collectable>();
            GameManager.instance.collectableEffects.SelectCollectableEffect(c.collectableName);
            GameManager.instance.score -= c.collectablePrice;
            GameManager.instance.GetComponent<AudioManager>().PlayCollectedSound(); // Audio Manager
            GameManager.instance.ShowGameStatus();
            c.Disappear();
        }
        if (other.GetComponent<SombreroBehaviour>() != null) {
          if (GameManager.instance.agentDisable) {
            other.GetComponent<SombreroBehaviour>().GetRunOver();
          }
          else if (GameManager.instance.playerImmunityTime <= 0) {
            GameManager.instance.playerLifes--;
            GameManager.instance.playerImmunityTime = 7;
            GameManager.instance.GetComponent<AudioManager>().PlayPainSound();
          }
        }
    }
}
