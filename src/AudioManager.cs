/*
 * Plays short effect sounds by handing each request to the next AudioSource on this object in
 * turn. A new sound cuts off an older one only after every source has been used since. Each Play
 * method takes its clip by position from actionSounds and sets its own volume. Pause, unpause and
 * stop act on these sources and also on the AudioSource of each object in GameManager's sombrero
 * list.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	/// <summary>
	/// Filled in Awake from every AudioSource on this GameObject. At least one is needed, because
	/// each Play method indexes into it.
	/// </summary>
	private AudioSource[] audioSources;
	/// <summary>
	/// The next source to use. Each Play method reads it and then advances it, wrapping to 0 after
	/// the last source, so with three sources the order is 0, 1, 2, 0.
	/// </summary>
	private int audioSourceIndex;
	/// <summary>
	/// Needs at least eight clips. Awake assigns them by index in the order of the fields below, so
	/// reordering the array changes which sound each method plays.
	/// </summary>
	public AudioClip[] actionSounds;
	private AudioClip collected;
	private AudioClip bang;
	private AudioClip plop;
	private AudioClip laCucaracha;
	private AudioClip drunkTrumpet;
	private AudioClip loseSound;
	private AudioClip pain;
	private AudioClip cash;



	void Awake () {

		audioSources = GetComponents<AudioSource> ();
		collected = actionSounds [0];
		bang = actionSounds [1];
		plop = actionSounds [2];
		laCucaracha = actionSounds [3];
		drunkTrumpet = actionSounds [4];
		loseSound = actionSounds [5];
		pain = actionSounds [6];
		cash = actionSounds [7];
	}

	public void PauseSounds () {
		foreach (AudioSource audioSource in audioSources) {
			audioSource.Pause ();
		}
		// Every listed sombrero object is expected to still exist and to carry an AudioSource.
		foreach (GameObject g in GameManager.instance.sombreroList) {
			AudioSource audioSource = g.GetComponent<AudioSource> ();
			audioSource.Pause ();
		}
	}

	public void UnPauseSounds () {
		foreach (AudioSource audioSource in audioSources) {
			audioSource.UnPause ();
		}
		foreach (GameObject g in GameManager.instance.sombreroList) {
			AudioSource audioSource = g.GetComponent<AudioSource> ();
			audioSource.UnPause ();
		}
	}

	public void StopSounds () {
		foreach (AudioSource audioSource in audioSources) {
			audioSource.Stop ();
		}
		foreach (GameObject g in GameManager.instance.sombreroList) {
			AudioSource audioSource = g.GetComponent<AudioSource> ();
			audioSource.Stop ();
		}
	}
	public void PlayDieSound () {
		AudioSource audioSource = audioSources [audioSourceIndex];
		audioSourceIndex = (audioSourceIndex < audioSources.Length - 1) ? audioSourceIndex + 1 : 0;
		audioSource.volume = 0.05f;
		audioSource.clip = bang;
		audioSource.Play ();
	}

	public void PlayRunOverSound () {
		AudioSource audioSource = audioSources [audioSourceIndex];
		audioSourceIndex = (audioSourceIndex < audioSources.Length - 1) ? audioSourceIndex + 1 : 0;
		audioSource.volume = 0.03f;
		audioSource.clip = plop;
		audioSource.Play ();
	}
	
	public void PlayCollectedSound () {
		AudioSource audioSource = audioSources [audioSourceIndex];
		audioSourceIndex = (audioSourceIndex < audioSources.Length - 1) ? audioSourceIndex + 1 : 0;
		audioSource.volume = 0.02f;
		audioSource.clip = cash;
		audioSource.Play ();
	}

	public void PlayLaCucarachaSound () {
		AudioSource audioSource = audioSources [audioSourceIndex];
		audioSourceIndex = (audioSourceIndex < audioSources.Length - 1) ? audioSourceIndex + 1 : 0;
		audioSource.volume = 0.005f;
		audioSource.clip = laCucaracha;
		audioSource.Play ();
	}

	public void PlayDrunkTrumpetSound () {
		AudioSource audioSource = audioSources [audioSourceIndex];
		audioSourceIndex = (audioSourceIndex < audioSources.Length - 1) ? audioSourceIndex + 1 : 0;
		audioSource.volume = 0.01f;
		// An even split: a draw below 50 in the range 0 to 100 picks drunkTrumpet, and anything
		// else picks loseSound.
		float num = Random.Range (0.0f, 100.0f);
		if (num < 50.0f) {
			audioSource.clip = drunkTrumpet;
		} else {
			audioSource.clip = loseSound;
		}
		audioSource.Play ();
	}

	public void PlayPainSound () {
		AudioSource audioSource = audioSources [audioSourceIndex];
		audioSourceIndex = (audioSourceIndex < audioSources.Length - 1) ? audioSourceIndex + 1 : 0;
		audioSource.volume = 0.01f;
		audioSource.clip = pain;
		audioSource.Play ();
	}
}
