/*
 * Spins the object about its vertical axis at rotationSpeed degrees per second.
 */
using UnityEngine;

public class WaterRotation : MonoBehaviour
{
    public float rotationSpeed = 1.0f;

    void Update()
    {
        transform.Rotate(Vector3.up * rotationSpeed * Time.deltaTime);
    }
}
