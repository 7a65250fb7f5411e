/*
 * Hides every object in messages, then activates the given one, so only one message shows at a
 * time.
 */
using UnityEngine;
using UnityEngine.UI;


public class MessageBoard : MonoBehaviour
{
    public GameObject[] messages;

    public void ShowMessage(GameObject currentMessage) {
      foreach (GameObject g in messages) {
        g.SetActive(false);
      }
      currentMessage.SetActive(true);
    }
}
