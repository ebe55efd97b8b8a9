/*
 * Counts entries of objects that share this object's tag. The first entry hides the first child,
 * and each entry can play source. The tenth entry shows an image by the other object's
 * UseImageControl id, re-enables boxes on its grandparent, destroys it, spawns effect and resets
 * the count.
 */
using UnityEngine;

public class Itemman13 : MonoBehaviour {
	private GameObject obTrigger;
	private int checkTrigger;
	public GameObject effect;
	public AudioSource source;
	public int index;
	public AudioSource sourceRd;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (other.gameObject.tag == gameObject.tag) {
			obTrigger = other.gameObject;
			if (checkTrigger == 0) {
				transform.GetChild(0).gameObject.SetActive (false);
			}
			checkTrigger ++;
			if (PlayerPrefs.GetInt("Sound") == 0 && source != null)
				source.Play ();
			if (checkTrigger >= 10) {
				gameObject.GetComponent<UseImageControl>().Show (obTrigger.GetComponent<UseImageControl>().id);
				checkTrigger = 0;
				obTrigger.transform.parent.parent.GetComponent<UseSubGameobject>().EnableBoxAll();
				Destroy (obTrigger);
				Instantiate (effect, transform.position, Quaternion.identity);
				// The integer Range excludes 6, giving 0 to 5, so values below 2 play sourceRd one
				// time in three.
				int random = Random.Range (0, 6);
				if (random < 2 && PlayerPrefs.GetInt("Sound") == 0)
					sourceRd.Play ();
			}
		}
	}
}
