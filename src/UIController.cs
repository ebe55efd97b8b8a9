using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// All mouse handlers are empty, so this object reacts to no clicks.
/// </summary>
public class UIController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnMouseUp(){
	}
	void OnMouseDown(){

	}
	void OnMouseUpAsButton(){
	}
}
