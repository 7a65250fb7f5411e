/*
 * Each frame, eases the camera toward a point above and behind the player and toward the player's
 * rotation pitched 12 degrees about its local x axis. The mouse wheel changes that distance.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
	public Transform player;

	public float lerpFactor = 0.5f;
	private float mouseWheelFactor = 1.0f;
	public float offset = 7.0f;


	public void Follow () {
		// With offset 7, the target is 7 units above the player and 10.5 units behind it along its
		// facing.
		Vector3 targetPos = player.position + new Vector3 (0.0f, offset, 0.0f) - player.forward * offset * 1.5f;
		transform.position = Vector3.Lerp (transform.position, targetPos, lerpFactor);
		transform.rotation = Quaternion.Lerp (transform.rotation, player.rotation * Quaternion.AngleAxis (12.0f, Vector3.right), lerpFactor);
	}

	void Update () {
		// Steps of 1 from the starting value of 7 keep offset between 3 and 12.
		if (Input.GetAxis ("Mouse ScrollWheel") < 0.0f && offset < 12.0f) {
			offset += mouseWheelFactor;
		}
		if (Input.GetAxis ("Mouse ScrollWheel") > 0.0f && offset > 3.0f) {
			offset -= mouseWheelFactor;
		}
		Follow ();
	}
}
