/*
 * Lazily creates one AudioManager object, whose Awake adds an AudioSource, and plays the success
 * sound from Resources through it as a one-shot.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {
	private static AudioManager instance;

	private static GameObject container;

	private AudioSource mAudioSource;

	public static AudioManager gi() {
		if (!instance) {
			container = new GameObject();
			container.name = "AudioManager";
			instance = container.AddComponent<AudioManager>();
		}
		return instance;
	}

	void Awake() {
		mAudioSource = gameObject.AddComponent<AudioSource>();
	}

	public void PlaySuccessSE() {
		mAudioSource.PlayOneShot( Resources.Load<AudioClip>("Sound/SE/Success") );
	}
}
