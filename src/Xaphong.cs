/*
 * After HetBot is called, hides the subsub entries in array order about every 0.33 seconds, then
 * deactivates its own object once five seconds have passed.
 */
using UnityEngine;

public class Xaphong : MonoBehaviour {
	public GameObject[] subsub;
	bool hb;
	float sec = 5f;
	float sec2;
	int index;

	// Use this for initialization
	void Start () 
	{	
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (hb) 
		{
			sec -= Time.deltaTime;
			sec2 += Time.deltaTime;
			if (sec2 >= 0.33f) 
			{
				sec2 = 0f;
				if (index < subsub.Length)
					subsub [index].SetActive (false);
				index ++;
			}
			if (sec <= 0)
				gameObject.SetActive (false);
		}
	}

	public void HetBot () {
		hb = true;
	}

}
