/*
 * A click disables colliders on the parent's children and spawns a preTT clone under this object,
 * with level as its id.
 */
using UnityEngine;

public class ShowMat : MonoBehaviour {
	public  int level;
	public GameObject preTT;
	public GameObject check;
	public GameObject open;
	public GameObject obHelp;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	void OnMouseDown(){
		transform.parent.GetComponent<UseSubGameobject> ().DisableBoxAll ();
		if (obHelp != null) {
			obHelp.SetActive (true);
		}
		// Set before Instantiate so the clone starts with this id.
		preTT.GetComponent<UseImageControl> ().id = level;
		check = Instantiate (preTT) as GameObject;
		check.transform.parent = transform;
	}
}
