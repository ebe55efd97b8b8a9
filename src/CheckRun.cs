using UnityEngine;

public class CheckRun : MonoBehaviour
{
	public GameObject intro;
	
	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
