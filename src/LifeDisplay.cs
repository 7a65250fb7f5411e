/*
 * Shows a number of lives as active child heart objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class LifeDisplay : MonoBehaviour {

    public GameObject heart;
    private Transform[] hearts;

    void Awake() {
      hearts = GetComponentsInChildren<Transform>(true);
    }

    public void ShowLifes (int lifes) {
      // Index 0 is skipped because GetComponentsInChildren returns this object's own Transform
      // first. lifes must stay below hearts.Length, and a value of 0 or less shows no hearts.
      for (int i = 1; i < hearts.Length; i++) {
        hearts[i].gameObject.SetActive(false);
      }
      for (int i = 1; i <= lifes; i++) {
        hearts[i].gameObject.SetActive(true);
      }
    }
}
