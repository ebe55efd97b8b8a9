/*
 * Reveals all subs once checkOb is active, forwards IsHelp to each sub, and re-enables colliders
 * only on subs that are not shrunk.
 */
using UnityEngine;

public class SubGameObjectController : MonoBehaviour {
	public GameObject[] subs;
	public bool checkActive;
	public GameObject checkOb;
	public GameObject obHelp;
	public AudioSource source;
	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
		// Active clears checkActive, so this runs once.
		if (checkActive && checkOb.activeSelf) {
			Active();
		}
	}
	public void ShowNext(int i){
		subs [i].SetActive (true);
	}
	void Active(){
		for (int a = 0; a < subs.Length; a++) {
			subs[a].SetActive(true);
		}
		checkActive = false;
	}
	public void IsHelp(){
		for (int a = 0; a < subs.Length; a++) {
				subs [a].SendMessage ("IsHelp", SendMessageOptions.DontRequireReceiver);
			}
		// GetInt returns 0 for a missing key, so sound plays unless "Sound" was set to a nonzero
		// value.
		if (source != null && PlayerPrefs.GetInt ("Sound") == 0) {
			source.Play ();
		}
	}
	public void HiddenHelp(){
		obHelp.SetActive (false);
	}
	public void EndHelp(){
		obHelp.transform.position = checkOb.transform.position;
	}
	public void ActiveBox(){
		for (int a = 0; a < subs.Length; a++) {
			// Subs at scale 0.1 or below are deactivated first, so they get no collider.
			if (subs[a].transform.localScale.x <= 0.1f){
				subs[a].SetActive(false);
			}		
				if(subs[a].activeSelf){
					subs[a].collider2D.enabled = true;
				}

		}
	}
}
