/*
 * Spins a ring of star children and turns each to face away from the main camera, while
 * CollectableEffects reports tequila time above zero. When that time runs out, it hides them. Play
 * restarts the effect and shows the stars again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StarRotation : MonoBehaviour
{
	public float rotationSpeed = 1f;

	private Transform cam;
	private List<GameObject> stars;
	private CollectableEffects effects;


	private void Start()
	{
		cam = Camera.main.transform;
		effects = GameManager.instance.GetComponent<CollectableEffects>();

		// GetComponentsInChildren includes this object first, so the loop starts at index 1 to
		// keep only the children; passing true also finds inactive stars.
		Transform[] children = GetComponentsInChildren<Transform>(true);
		stars = new List<GameObject>();

		// Sterne vorsortieren
		for (int i = 1; i < children.Length; i++)
		{
			stars.Add(children[i].gameObject);
		}
	}

	public void Play()
	{
		// Stopping first keeps a repeated Play from running two rotation loops at once.
		StopAllCoroutines();

		for (int i = 0; i < stars.Count; i++)
		{
			stars[i].SetActive(true);
		}

		StartCoroutine(StarRot());
	}

	private IEnumerator StarRot()
	{
		while (effects.tequilaTime > 0)
		{
			// Rotation
			transform.Rotate(Vector3.up * rotationSpeed * Time.deltaTime);

			// Billboard Effect
			Vector3 targetDirection = (transform.position - cam.position).normalized;
			// Every star gets the same rotation, pointing along the line from the camera through
			// the ring centre.
			Quaternion newTargetRotation = Quaternion.LookRotation(targetDirection);

			for (int i = 0; i < stars.Count; i++)
			{
				stars[i].transform.rotation = newTargetRotation;
			}

			yield return null;
		}

		for (int i = 0; i < stars.Count; i++)
		{
			stars[i].SetActive(false);
		}
	}
}
