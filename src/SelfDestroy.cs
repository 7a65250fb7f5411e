/*
 * Destroys its own game object liveTime seconds after it awakes.
 */
using UnityEngine;

public class SelfDestroy : MonoBehaviour
{
	public float liveTime = 1f;

	private void Awake()
	{
		Invoke("Destroy", liveTime);
	}


	private void Destroy()
	{
		Destroy(gameObject);
	}
}
