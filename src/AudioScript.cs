/*
 * Kept across scene loads on the "AudioObject"; plays a clip once on its AudioSource.
 */
using UnityEngine;

public class AudioScript : MonoBehaviour {

	public static AudioScript instance;

	void Awake () {
		instance = this;
		DontDestroyOnLoad (gameObject);
	}

	public void PlaySound(AudioClip clip) {
		GetComponent<AudioSource> ().PlayOneShot (clip);
	}
}
