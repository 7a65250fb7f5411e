/*
 * Trigger on the stack's catch collider: any sombrero that enters is parked on the stack, and the
 * stack re-lays all hat positions.
 */
using UnityEngine;

public class StackTouchCheck : MonoBehaviour
{
	private SombreroStack sombreroStack;

	private void Start()
	{
		sombreroStack = GetComponentInParent<SombreroStack>();
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.GetComponent<SombreroBehaviour>() != null)
		{
			other.GetComponent<SombreroBehaviour>().SetHatOn();
			sombreroStack.SetSombreroPositions();
		}
	}
}
