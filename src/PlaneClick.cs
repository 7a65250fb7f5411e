/*
 * On each left click, casts a ray from the main camera through the mouse position and spawns the
 * prefab where the ray first hits this object.
 */
using UnityEngine;

public class PlaneClick : MonoBehaviour
{
	public GameObject fucktusPrefab;

	private void SpawnAtHitPosition()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hitResult;
		float traceDistance = 100f;

		if (Physics.Raycast(ray, out hitResult, traceDistance))
		{
			// Only hits on this object's own transform spawn, so clicks that land on other
			// colliders in front of it do nothing.
			if (hitResult.transform == transform)
			{
				GameObject go = Instantiate(fucktusPrefab);
				go.transform.position = hitResult.point;
			}
		}
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			SpawnAtHitPosition();
		}
	}
}
