using UnityEngine;

public class ListTerm : MonoBehaviour
{
	public int Bxxap1;
	public int Zync2;
	public int M7G73;
	public int Purple4;
	public int Ozone5;
	public int Cocos6;
	public int Titan7;
	public int Royal8;

	public Sprite[] list;
	public int index;
	private SpriteRenderer render;
	
	// Use this for initialization
	void Start ()
	{	
		render = GetComponent<SpriteRenderer> ();
		// Start throws if index is outside list. The sprite is only set here, so a later index
		// change doesn't show.
		render.sprite = list [index];
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
