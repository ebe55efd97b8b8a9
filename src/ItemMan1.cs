/*
 * Moves along x at index times 4 units per second until it touches an object with the same tag. It
 * then snaps to that object, destroys it, spawns effect and plays a random sound from the object
 * tagged "SoundList". After that it stops moving and ignores further hits.
 */
using UnityEngine;

public class ItemMan1 : MonoBehaviour {
	private GameObject obTrigger;
	public GameObject effect;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	public int index;
	private bool checkTrigger;
	public Vector3 endPos;
	public AudioSource source;
	void Update () {
		if (!checkTrigger)
			transform.Translate (new Vector3 (index, 0, 0) * Time.deltaTime * 4f);
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (other.gameObject.tag == gameObject.tag) {
			if (checkTrigger)
				return;
			obTrigger = other.gameObject;
			transform.position = obTrigger.transform.position;
			Destroy (obTrigger);
			Instantiate (effect, transform.position, Quaternion.identity);
			GameObject.FindGameObjectWithTag("SoundList").GetComponent<SoundList>().PlayRandom();
			checkTrigger = true;
		}
	}
}
