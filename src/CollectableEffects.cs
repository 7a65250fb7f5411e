/*
 * Applies the effect of a collected item, chosen by its name, and undoes timed effects when their
 * counters run out. Most effects change fields on the player's PlayerControl, on GameManager or on
 * the post-processing control. Timed effects add seconds to a counter and show a panel. A
 * coroutine started in Awake ticks once a second: it shows and decrements each positive counter,
 * and it calls the matching reset whenever a counter is zero. Because of this, the reset methods
 * run again and again and must stay harmless to repeat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class CollectableEffects : MonoBehaviour {

	private PostprocessingEffectControl postProcessingEffectControl;

	public StarRotation starRotation;
	private PlayerControl playerControl;
	private WaitForSeconds delay;

	private int effectTime;
	private string message;
	private float playerStandardSpeed;
	private float playerStandardRotationSpeed;
	/// <summary>
	/// Copied from PlayerControl in Awake. It is the baseline that Tequila multiplies by 5 and that
	/// the Tequila reset restores.
	/// </summary>
	private float playerStandardSideRotFactor;

	public GameObject pilzPanel;
	public GameObject tequilaPanel;
	public GameObject dokumentPanel;
	public GameObject krautPanel;
	public GameObject zuckerPanel;

	public TextMeshProUGUI pilzTimeText;
	public TextMeshProUGUI tequilaTimeText;
	public TextMeshProUGUI dokumentTimeText;
	public TextMeshProUGUI krautTimeText;
	public TextMeshProUGUI zuckerTimeText;

	public float pilzTime;
	public float tequilaTime;
	private float dokumentTime;
	private float krautTime;
	private float zuckerTime;


	void Awake () {
		delay = new WaitForSeconds (1.0f);
		postProcessingEffectControl = GetComponent<PostprocessingEffectControl> ();
		playerControl = GameManager.instance.player.GetComponent<PlayerControl> ();
		playerStandardSpeed = playerControl.standardSpeed;
		playerStandardRotationSpeed = playerControl.rotationSpeed;
		playerStandardSideRotFactor = playerControl.standardSideRotFactor;
		StartCoroutine (Countdown ());
	}
	
	/// <summary>
	/// Names must match exactly, including case. Any other name leaves all state unchanged.
	/// </summary>
	public void SelectCollectableEffect (string collectableName) {
		if (collectableName == "Pilz") {
			SetPilzEffect ();
		} else if (collectableName == "Nacho") {
			SetNachoEffect ();
		} else if (collectableName == "Tequila") {
			SetTequilaEffect ();
		} else if (collectableName == "Dokument") {
			SetDokumentEffect ();
		} else if (collectableName == "Kraut") {
			SetKrautEffect ();
		} else if (collectableName == "Zucker") {
			SetZuckerEffect ();
		} else if (collectableName == "Wasser") {
			SetWasserEffect ();
		}
	}


	private void SetPilzEffect () {
		postProcessingEffectControl.StartColorGrading ();
		playerControl.inverseFactor = -1.0f;
		// Repeated pickups stack: a second Pilz picked up with 4 seconds left raises the counter
		// to 14.
		pilzTime += 10.0f;
		pilzPanel.SetActive (true);
		pilzTimeText.text = pilzTime.ToString ();
	}

	private void SetNachoEffect () {
		// Lives grow only while below 7, so this path never takes them past 7.
		if (GameManager.instance.playerLifes < 7) {
			GameManager.instance.playerLifes++;
		}
	}

	private void SetTequilaEffect () {
		// No panel is turned on here. The countdown activates the Tequila panel on its next tick.
		GameManager.instance.agentDisable = true;
		tequilaTime += 10.0f;
		playerControl.zRotFactor = playerStandardSideRotFactor * 5.0f;
		starRotation.Play ();
	}

	private void SetDokumentEffect () {
		GameManager.instance.scoreLock = true;
		// Score ausschalten
		dokumentTime += 20.0f;
		dokumentPanel.SetActive (true);
		dokumentTimeText.text = dokumentTime.ToString ();
	}

	private void SetKrautEffect () {
		playerControl.krautSpeedFactor = 0.7f;
		postProcessingEffectControl.StartBlur ();
		krautTime += 6.0f;
		krautPanel.SetActive (true);
		krautTimeText.text = krautTime.ToString ();
	}

	private void SetZuckerEffect () {
		playerControl.zuckerSpeedFactor = 1.5f;
		zuckerTime += 10.0f;
		zuckerPanel.SetActive (true);
		zuckerTimeText.text = zuckerTime.ToString ();
	}

	private void SetWasserEffect () {
		// Closes half the gap to 100. For example, a reserve of 40 gives a gap of 30 and becomes
		// 70.
		float gap = (100.0f - GameManager.instance.waterReserve) / 2.0f;
		GameManager.instance.waterReserve += gap;
	}





	IEnumerator Countdown () {
		while (true) {
			// The value shown is read before the decrement. A counter of 10 therefore shows 10, 9,
			// …, 1 over ten ticks, and its reset runs on the tick after it reaches 0.
			if (pilzTime > 0) {
				pilzPanel.SetActive (true);
				pilzTimeText.text = pilzTime.ToString ();
				pilzTime--;
			} else {
				ResetPilzEffect ();
				pilzPanel.SetActive (false);
			}

			if (tequilaTime > 0) {
				tequilaPanel.SetActive (true);
				tequilaTimeText.text = tequilaTime.ToString ();
				tequilaTime--;
			} else {
				ResetTequilaEffect ();
				tequilaPanel.SetActive (false);
			}

			if (dokumentTime > 0) {
				dokumentPanel.SetActive (true);
				dokumentTimeText.text = dokumentTime.ToString ();
				dokumentTime--;
			} else {
				ResetDokumentEffect ();
				dokumentPanel.SetActive (false);
			}

			if (krautTime > 0) {
				krautPanel.SetActive (true);
				krautTimeText.text = krautTime.ToString ();
				krautTime--;
			} else {
				ResetKrautEffect ();
				krautPanel.SetActive (false);
			}

			if (zuckerTime > 0) {
				zuckerPanel.SetActive (true);
				zuckerTimeText.text = zuckerTime.ToString ();
				zuckerTime--;
			} else {
				ResetZuckerEffect ();
				zuckerPanel.SetActive (false);
			}
			yield return delay;
		}
	}


	
	private void ResetPilzEffect () {
		playerControl.inverseFactor = 1.0f;
	}

	private void ResetTequilaEffect () {
		GameManager.instance.agentDisable = false;
		foreach (GameObject g in GameManager.instance.sombreroList) {
			// Skips entries that are null or already destroyed, and objects without a
			// SombreroBehaviour.
			if (g != null) {
				if (g.GetComponent<SombreroBehaviour>() != null) {
					g.GetComponent<SombreroBehaviour> ().EnableObstacleAvoidence ();
				}
			}
		}
		playerControl.zRotFactor = playerStandardSideRotFactor;
	}

	private void ResetDokumentEffect () {
		GameManager.instance.scoreLock = false;
	}

	private void ResetKrautEffect () {
		playerControl.krautSpeedFactor = 1.0f;
		postProcessingEffectControl.StopBlur ();
	}

	private void ResetZuckerEffect () {
		playerControl.zuckerSpeedFactor = 1.0f;
	}


	/// <summary>
	/// Panels are not hidden here. The countdown hides each one on its next tick, because every
	/// counter is then zero.
	/// </summary>
	public void ResetAllEffects () {
		pilzTime = 0.0f;
		tequilaTime = 0.0f;
		dokumentTime = 0.0f;
		krautTime = 0.0f;
		zuckerTime = 0.0f;
		ResetPilzEffect ();
		ResetTequilaEffect ();
		ResetDokumentEffect ();
		ResetKrautEffect ();
		ResetZuckerEffect ();
	}


}
