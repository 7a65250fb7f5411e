/*
 * Turns the object with the horizontal axis and moves it along its own forward axis with the
 * vertical axis, once per frame.
 */
using UnityEngine;

public class Move : MonoBehaviour
{

    void Update()
    {
        
        transform.Rotate(Vector3.up * Input.GetAxis("Horizontal") * 8);   // drehen

        transform.Translate(Vector3.forward * Input.GetAxis("Vertical")*0.1f, Space.Self);  // vorwärts /rückwärts
    }
}
