/*
 * Makes the hat stack sway behind the head. A damped spring point follows the head top, and the
 * stack rotates to look at it each frame. Stacked hats sit at fixed steps along the local z axis,
 * and the catch collider sits one step above the top hat.
 */
using UnityEngine;

// Position + Rotation
//https://answers.unity.com/questions/1329910/limiting-swing-angle.html

public class SombreroStack : MonoBehaviour
{
	public Transform stackTop;
	public Transform headTop; // "AIM"
	public Transform sombreroCollider;

	private Vector3 stackTopPosition;
	private Vector3 headTopPosition;
	private Vector3 velocity;
	private Vector3 newSombreroTargetPosition;
	private float distance;
	private float adaptFactor;
	private float sombreroHeightStep;
	private Quaternion swingAngle;

	private void Start()
	{
		swingAngle = new Quaternion();
		stackTopPosition = headTop.position;
		sombreroHeightStep = 15f;
		velocity = Vector3.zero;
		adaptFactor = 0.1f;
	}

	private void CalculateSwingAngle()
	{
		// Spring step: the velocity is pulled toward the head by 0.1 of the offset and kept at 80%
		// each frame, so the top lags and swings before settling.
		Vector3 headOffset = headTop.position - stackTopPosition;
		velocity += headOffset * adaptFactor;
		velocity *= 0.8f;
		stackTopPosition += velocity;
		Vector3 stackTargetDir = (stackTopPosition - transform.position);
		transform.rotation = Quaternion.LookRotation(stackTargetDir, transform.up);
	}


	/// <summary>
	/// Hat i sits at 15·i on local z; with three hats at 0, 15 and 30, the collider moves to 45,
	/// ready for the next hat.
	/// </summary>
	public void SetSombreroPositions()
	{
		for (int i = 0; i < GameManager.instance.hatOnSombreros.Count; i++)
		{
			Vector3 localPosition = new Vector3(0, 0, sombreroHeightStep * i);
			GameManager.instance.hatOnSombreros[i].transform.localPosition = localPosition;
		}
		sombreroCollider.localPosition = new Vector3(0, 0, sombreroHeightStep * GameManager.instance.hatOnSombreros.Count);
		print("SET SOMBREROPOSITIONS (" + GameManager.instance.hatOnSombreros.Count + ")");
	}

	private void Update()
	{
		CalculateSwingAngle();
	}
}
