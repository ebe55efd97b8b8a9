/*
 * Plays this object's AudioSource only while the saved Sound setting is 0, which is also what an
 * unsaved setting reads as.
 */
using UnityEngine;

public class PlaySoundController : MonoBehaviour {
	public void Play () {
		if (PlayerPrefs.GetInt ("Sound") == 0)
			GetComponent<AudioSource> ().Play ();
	}
}
