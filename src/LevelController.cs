/*
 * A level-select button. A click stores level in PlayerPrefs "Scene" and loads the "Loading"
 * scene, and hovering spawns effect. Off disables the collider and dims the sprite to alpha 0.7,
 * and Jump and SetDefaultState set Animator state 1 or 0.
 */
using UnityEngine;

public class LevelController : MonoBehaviour {
	public int level;
	public GameObject effect;
	private bool status;
	private Animator ani;
	private float sec;
	// Use this for initialization
	void Start () {
		ani = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void Off () {
		collider2D.enabled = false;
		Color c = GetComponent<SpriteRenderer>().color;
		c.a = 0.7f;
		GetComponent<SpriteRenderer>().color = c;
	}

	void OnMouseEnter () {
		Instantiate (effect, transform.position, Quaternion.identity);
	}

	void OnMouseExit () {
	}

	void OnMouseUpAsButton () {
		PlayerPrefs.SetInt ("Scene", level);
		Application.LoadLevel ("Loading");
	}

	void Jump () {
		ani.SetInteger ("state", 1);
	}

	void SetDefaultState () {
		ani.SetInteger ("state", 0);
	}
}
