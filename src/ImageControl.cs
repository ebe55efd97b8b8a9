using UnityEngine;

public class ImageControl : MonoBehaviour {
	/// <summary>
	/// Shows the captured photo on this object's sprite.
	/// </summary>
	public void Show (Sprite image) {
		GetComponent<SpriteRenderer> ().sprite = image;
	}
}
