using UnityEngine;

public class ItemController : MonoBehaviour {
	public GameObject obHelp;

	/// <summary>
	/// The item can be tapped once it holds the hint.
	/// </summary>
	public void IsHelp () {
		collider2D.enabled = true;
		if (obHelp != null)
			obHelp.SetActive (true);
	}
}
