/*
 * Switches the renderers of this object and its children between their own materials and a single
 * ghost material, choosing by whether the given count is even or odd.
 */
using UnityEngine;

public class Blink : MonoBehaviour {

	private int testCount = 10;

	private Renderer[] renderers;
	private Material[] materials;
	public Material ghostMat;


	void Start () {
		renderers = GetComponentsInChildren<Renderer> ();
		materials = new Material[renderers.Length];
		for (int i = 0; i < renderers.Length; i ++) {
			materials [i] = renderers [i].material;
		}
	}

	public void ChangeMaterial (int count) {
		// count / 2 is integer division, so only even counts match. For example, 4 gives 2.0 == 2
		// and restores the own materials, while 3 gives 1.5 != 1 and applies the ghost material.
		if (Mathf.Round (count) / 2.0f == count / 2) {
			for (int i = 0; i < renderers.Length; i++) {
				renderers [i].material = materials [i];
			}
		} else {
			for (int i = 0; i < renderers.Length; i++) {
				renderers [i].material = ghostMat;
			}
		}
	}
}
