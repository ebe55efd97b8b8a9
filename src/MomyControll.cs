/*
 * Toggles paired arm objects: each method shows either the 1 or the 2 version on each side and
 * hides the other.
 */
using UnityEngine;

public class MomyControll : MonoBehaviour {
	public GameObject taytrai1;
	public GameObject taytrai2;
	public GameObject tayphai1;
	public GameObject tayphai2;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Bebe(){
		tayphai1.SetActive (false);
		tayphai2.SetActive (true);
		taytrai1.SetActive (false);
		taytrai2.SetActive (true);
	}
	public void Nomarl(){
		tayphai2.SetActive (false);
		tayphai1.SetActive (true);
		taytrai2.SetActive (false);
		taytrai1.SetActive (true);
	}
	/// <summary>
	/// Hides tayphai2; true shows tayphai1 and hides taytrai1, false does the reverse; taytrai2
	/// keeps its current state.
	/// </summary>
	public void Bethu(bool check){
		tayphai2.SetActive (false);
		if (check == true) {
			tayphai1.SetActive (true);
			taytrai1.SetActive (false);
		} else {
			tayphai1.SetActive (false);
			taytrai1.SetActive (true);
		}
	}
}
