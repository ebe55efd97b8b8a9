/*
 * Pulses this object's width and height between 1 and 1.15 while it holds the hint, which an
 * IsHelp message grants. Clicking it shows hoa1, hides hoa2 and forwards NextHelp to close. Five
 * seconds later it gives up the hint, disables its collider and sends IsHelp to nextHelp.
 */
using UnityEngine;

public class VitBong : MonoBehaviour
{
	private bool help;
	private float scaleDirection;
	public GameObject hoa1;
	public GameObject hoa2;
	public GameObject close;
	public GameObject nextHelp;
	
	// Use this for initialization
	void Start () {
		scaleDirection = 1;
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (help)
		{
			Vector3 scale = transform.localScale;
			if (scale.y >= 1.15f)
			{
				scaleDirection = -1;
			} 
			if (scale.y <= 1f)
			{
				scaleDirection = 1;
			} 
	        scale.y += scaleDirection*Time.deltaTime/3;
			scale.x += scaleDirection*Time.deltaTime/3;
			transform.localScale = scale;
		}
	}

	void OnMouseUpAsButton () {
		hoa1.SetActive(true);
		hoa2.SetActive(false);
		close.SendMessage("NextHelp",SendMessageOptions.DontRequireReceiver);
		NextHelp ();
	}

	void IsHelp()
	{
		collider2D.enabled = true;
		help = true;
	}

	void NextHelp () {
		Invoke ("NextHelp2",5f);	
	}

	void NextHelp2 () {
		// Later clicks within the five seconds queue further calls. After the first call clears
		// the flag, the rest return here, so nextHelp receives IsHelp only once.
		if (!help)
			return;
		help = false;
		collider2D.enabled = false;
		nextHelp.SendMessage("IsHelp",SendMessageOptions.DontRequireReceiver);
	}
}
