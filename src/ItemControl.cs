/*
 * A target that reacts to DrapController actions. It becomes visible when a collider tagged
 * checkTag enters and offers fade and removal methods. FadeOut2 and FadeOut3 lower alpha by 0.1
 * per call and, at the threshold, increment DrapController.indexCheck and enable the first child.
 * Die drops the object to y -3.5, counts it and destroys it. With enabledForOb set, Update shows
 * the renderer once obCheck goes inactive.
 */
using UnityEngine;
using Holoville.HOTween;

public class ItemControl : MonoBehaviour {
	public string checkTag;
	public bool enabledForOb;
	public GameObject obCheck;
	
	private SpriteRenderer render;
	private Color cl;
	// Use this for initialization
	void Start () {
		ani = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
		if (enabledForOb && !obCheck.activeSelf)
			renderer.enabled = true;
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (other.gameObject.tag == checkTag) {
			renderer.enabled = true;
			if (ani != null)
				ani.SetInteger ("state", 1);
		}
	}

	public void FadeOut () {
		// The color is cached only on the first call, so FadeOut and FadeOut2 keep decreasing
		// their own copy. FadeOut3 instead rereads render.color on every call.
		if (render == null) {
			render = GetComponent<SpriteRenderer>();
			cl = render.color;
		}
		cl.a -= 0.1f;
		render.color = cl;
		if (cl.a <= 0.2f) {
			renderer.enabled = false;
			if (transform.childCount > 0)
				transform.GetChild(0).gameObject.SetActive (true);
		}
	}

	public GameObject effect;
	public bool playEff;
	public void FadeOut2 () {
		if (render == null) {
			render = GetComponent<SpriteRenderer>();
			cl = render.color;
		}
		cl.a -= 0.1f;
		render.color = cl;
		if (cl.a <= 0.1f) {
			if (playEff)
				Instantiate (effect, transform.position, Quaternion.identity);
			// The object is deactivated right after, so this count happens once per object.
			DrapController.indexCheck ++;
			gameObject.SetActive (false);
			if (transform.childCount > 0)
				transform.GetChild(0).gameObject.SetActive (true);
		}
	}

	public void FadeOut3 () {
		if (render == null)
			render = GetComponent<SpriteRenderer>();
		cl = render.color;
		cl.a -= 0.1f;
		render.color = cl;
		if (cl.a <= 0.1f) {
			// Once the renderer is disabled, later calls return here, so the object is counted
			// only once.
			if (!render.enabled)
				return;
			DrapController.indexCheck ++;
			render.enabled = false;
			if (transform.childCount > 0)
				transform.GetChild(0).gameObject.SetActive (true);
		}
	}

	private bool check;
	/// <summary>
	/// Returns cl.a until a call sees it at 0.2 or below, and 1 on every later call. For example,
	/// 0.15 is returned once, then 1 from then on.
	/// </summary>
	public float GetA () {
		if (check)
			return 1f;
		if (cl.a <= 0.2f)
			check = true;
		return cl.a;
	}

	public void Die () {
		Vector3 v3 = transform.position;
		v3.y = -3.5f;
		// Counted at once, before the 1.5-second drop finishes, so the caller's comparison
		// includes it.
		DrapController.indexCheck ++;
		collider2D.enabled = false;
		TweenParms parms = new TweenParms().Prop("position", v3).Ease (EaseType.EaseOutSine);
		HOTween.To (transform, 1.5f, parms).ApplyCallback(CallbackType.OnComplete, Des);
	}

	void Des () {
		Instantiate (effect, transform.position, Quaternion.identity);
		Destroy (gameObject);
	}

	void Des2 () {
	}

	void NextHelp () {
		obCheck.SendMessage ("IsHelp", SendMessageOptions.DontRequireReceiver);
	}

	private Animator ani;
	void AnimationPlay (int state) {
		ani.SetInteger ("state", state);
	}
}
