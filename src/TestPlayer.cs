using UnityEngine;

public class TestPlayer : MonoBehaviour
{
    float speed = 0.1f;
    float rotationSpeed = 150.0f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // No deltaTime, so movement and turning depend on frame rate.
        transform.Translate(Vector3.forward * Input.GetAxis("Vertical") * speed);
        transform.Rotate(Vector3.up * Input.GetAxis("Horizontal") * rotationSpeed);
    }
}
