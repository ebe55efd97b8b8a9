/*
 * Drives one character's sprite swaps, sounds and animation through methods that are called by
 * name or by message. Start saves the position and sends a message named after curentState, so the
 * matching method runs first. Hutsua plays a sound, and two seconds later Yeah switches back from
 * obMeu to obBT and plays cuoi. Learn sets Animator state 1, and after timeLearn seconds it tweens
 * back to the saved position and then deactivates. Sounds play only when PlayerPrefs "Sound" is 0,
 * which is also the value returned when the key is unset.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class CharacterController : MonoBehaviour {
	public AudioSource hutsua;
	public AudioSource cuoi;
	public AudioSource meu;
	public GameObject obMeu;
	public GameObject obBT;
	public enum State {Khoc, Cuoi, Binhthuong, An, Uong, Meu, BTMeu}
	private Animator ani;
	public State curentState = State.Binhthuong;
	public AudioSource uong;
	public float timeLearn;
	public AudioSource soundLearn;

	// Use this for initialization
	void Start () {
		savePos = transform.position;
		// The enum name is the method name, so Binhthuong calls Binhthuong(). States with no
		// matching method, such as Khoc or An, are ignored because of DontRequireReceiver.
		gameObject.SendMessage(curentState.ToString(), SendMessageOptions.DontRequireReceiver);
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void Meu () {
		obMeu.SetActive(true);
		obBT.SetActive(false);
		if (PlayerPrefs.GetInt("Sound") == 0)
			meu.Play ();
	}

	public void Binhthuong () {
		obMeu.SetActive(false);
		obBT.SetActive(true);
		meu.Stop ();
	}

	public void Hutsua () {
		meu.Stop ();
		if (PlayerPrefs.GetInt("Sound") == 0)
			hutsua.Play ();
		// hutsua keeps playing for two seconds, until Yeah stops it.
		Invoke ("Yeah", 2.0f);
	}

	public void Yeah () {
		hutsua.Stop ();
		obMeu.SetActive(false);
		obBT.SetActive(true);
		if (PlayerPrefs.GetInt("Sound") == 0)
			cuoi.Play ();
	}

	public void Learn () {
		ani = GetComponent<Animator>();
		ani.SetInteger ("state", 1);
		if (PlayerPrefs.GetInt ("Sound") == 0)
				soundLearn.Play ();
		Invoke ("MoveToBegin", timeLearn);
	}

	public void MoveToBegin () {
		TweenParms parms = new TweenParms().Prop("position", savePos).Ease (EaseType.EaseOutBack);
		// Deactive runs only when the 1.5-second EaseOutBack tween completes, so the object is
		// hidden after it arrives at savePos.
		HOTween.To (transform, 1.5f, parms).ApplyCallback(CallbackType.OnComplete, Deactive);
	}

	void Deactive () {
		gameObject.SetActive (false);
	}

	private Vector3 savePos;
	private bool checkCuoi;
	/// <summary>
	/// Calls itself every 7 seconds. The first call only sets checkCuoi, so the laugh is first
	/// heard 7 seconds after the first call.
	/// </summary>
	void Cuoi () {
		if (checkCuoi && PlayerPrefs.GetInt("Sound") == 0)
			cuoi.Play ();
		checkCuoi = true;
		Invoke ("Cuoi", 7.0f);
	}
}
