/*
 * Grows this object from a fifth of a random target size to full size over about twenty frames. It
 * then stretches the child named "Stinki" along z toward 1. HandGrow starts FingerGrow only after
 * its own loop has ended.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FucktusGrow : MonoBehaviour {

	private Transform finger;

	// HAND
	private float startScale;
	private float targetScale;
	private float currentScale;
	private float handLerpFactor;

	// MIDDLE FINGER
	private float fingerLerpFactor;
	private float yRotation;
	

	void Start () {
		finger = transform.Find ("Stinki");
		// With a target of 2.0, the start scale is 0.4, and the first step at factor 0.05 gives
		// 0.48.
		targetScale = Random.Range (1.9f, 2.1f);
		startScale = targetScale * 0.2f;
		currentScale = startScale;

		transform.localScale = new Vector3 (startScale, startScale, startScale);

		StartCoroutine (HandGrow ());
	}


	private void HandGrowStep () {
		currentScale = Mathf.Lerp (startScale, targetScale, handLerpFactor);
		transform.localScale = new Vector3 (currentScale, currentScale, currentScale);
	}

	private void FingerGrowStep () {
		// Lerps from the current z rather than from a fixed start, while the factor rises by 0.01
		// per frame. Each frame covers a growing share of what remains, and the step where the
		// factor reaches 1 lands exactly on 1.
		float currentFingerScaleZ = Mathf.Lerp (finger.localScale.z, 1.0f, fingerLerpFactor);
		finger.localScale = new Vector3 (finger.localScale.x, finger.localScale.y, currentFingerScaleZ);
	}

	IEnumerator HandGrow () {
		while (handLerpFactor < 1.0f) {
			handLerpFactor += 0.05f;
			HandGrowStep ();
			yield return null;
		}
		StartCoroutine (FingerGrow ());
	}
	
	IEnumerator FingerGrow () {
		while (fingerLerpFactor < 1.0f) {
			fingerLerpFactor += 0.01f;
			FingerGrowStep ();
			yield return null;
		}
	}





}
