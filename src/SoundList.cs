using UnityEngine;

public class SoundList : MonoBehaviour {
	public AudioSource[] list;

	/// <summary>
	/// Plays one of list, chosen at random.
	/// </summary>
	public void PlayRandom () {
		if (PlayerPrefs.GetInt ("Sound") == 0)
			list [Random.Range (0, list.Length)].Play ();
	}
}
