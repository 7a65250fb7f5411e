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
        // Movement has no deltaTime, so it depends on frame rate; turning runs in degrees per second.
        transform.Translate(Vector3.forward * Input.GetAxis("Vertical") * speed);
        transform.Rotate(Vector3.up * Input.GetAxis("Horizontal") * rotationSpeed * Time.deltaTime);
    }
}
