/*
 * A clickable flower that pulses while it is the active hint. IsHelp enables its collider and the
 * pulsing. A click shows hoa1, sends NextHelp to close, passes the hint to nextHelp and disables
 * itself, and one second later shows hoa2 and spawns effect.
 */
using UnityEngine;

public class HoaController : MonoBehaviour {
	private bool help;
	// Use this for initialization
	void Start () {
		scaleDirection = 1f;
	}

	private float scaleDirection;
	// Update is called once per frame
	void Update () {
		if (help) {
			Vector3 scale = transform.localScale;
			// Scale bounces between 1.0 and 1.15 at 1/3 per second, so each half cycle takes about
			// 0.45 seconds; x changes by the same amount as y.
			if (scale.y >= 1.15f)
				scaleDirection = -1f;
			if (scale.y <= 1.0f)
				scaleDirection = 1f;
			scale.y += scaleDirection * Time.deltaTime / 3f;
			scale.x += scaleDirection * Time.deltaTime / 3f;
			transform.localScale = scale;
		}
	}

	public GameObject hoa1;
	public GameObject hoa2;
	public GameObject close;
	public GameObject nextHelp;
	public GameObject effect;
	void OnMouseUpAsButton() {
		hoa1.SetActive (true);
		close.SendMessage ("NextHelp", SendMessageOptions.DontRequireReceiver);
		NextHelp ();
		Invoke ("Show", 1.0f);
	}

	void IsHelp () {
		collider2D.enabled = true;
		help = true;
	}

	void Show () {
		hoa2.SetActive (true);
		Instantiate (effect);
	}

	void NextHelp () {
		help = false;
		collider2D.enabled = false;
		nextHelp.SendMessage ("IsHelp", SendMessageOptions.DontRequireReceiver);
	}
}
