/*
 * A pickup that spins about its local up axis. lifeTime seconds after it is created, it replaces
 * itself with a cloud effect placed one unit above its position.
 */
using UnityEngine;

public class Collectable : MonoBehaviour {

	private AudioManager audioManager;
	public string collectableName;
	public int collectablePrice = 5;	// SKORE
	public float spawnProbability;
	private float rotationSpeed = 40.0f;
	public float lifeTime;
	public GameObject disappearCloud;


	void Awake () {
		// lifeTime is read only here, so it has to be set on the prefab before the object is
		// instantiated.
		Invoke ("Disappear", lifeTime);
	}


	public void Disappear () {
		GameObject cloud = Instantiate (disappearCloud);
		cloud.transform.position = transform.position + new Vector3 (0.0f, 1.0f, 0.0f);
		Destroy (gameObject);
	}

	void Update () {
		transform.Rotate (Vector3.up * rotationSpeed * Time.deltaTime);
	}
}
