/*
 * Makes a sprite draggable as one step of a guided sequence. While the mouse is held it follows
 * the pointer, and on release it snaps back to savePos while the hint object obHelp returns to
 * beginHelp. When it overlaps a collider whose tag equals the field tag, it sends the message
 * named by mess to itself, which picks one action method such as Kill or Banchai. Those methods
 * act on the touched object and, once enough targets are done, call NextHelp to activate obNext
 * and send it IsHelp. Progress is counted in the static indexCheck, shared with every instance and
 * with ItemControl, and compared against checkIndex.
 */
using UnityEngine;
using Holoville.HOTween;

public class DrapController : MonoBehaviour {
	public bool startHelp;
	public bool playSource;
	public bool playEffect;
	public GameObject obNext;
	private GameObject obTrigger;
	public GameObject obHelp;
	public Vector3 beginHelp;
	public Vector3 endHelp;
	public enum TypeHelp {Keo, KeoRun, KeoRunKeo, Multi, Rac}
	public TypeHelp currenHelp;
	public string tag;
	public string mess;
	public Collider2D[] listBox;
	public GameObject[] obAction;
	public int checkIndex;
	public AudioSource source;
	public GameObject effect;
	public Vector3 actionPos;
	/// <summary>
	/// Static, so all instances share one count. Each instance's Start resets it to 0, so an
	/// instance first activated partway through a sequence clears the count.
	/// </summary>
	public static int indexCheck;
	
	// Use this for initialization
	void Start () {
		indexCheck = 0;
		savePos = transform.position;
		if (startHelp)
			IsHelp();
		ani = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
		if (statusDrap) {
			// While the game is paused (timeScale 0) the object stays where it is instead of
			// following the pointer.
			if (Time.timeScale == 0)
				return;
			Vector3 v3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// ScreenToWorldPoint returns the camera's depth, so the object's own z is kept to
			// leave its draw depth unchanged.
			v3.z = transform.position.z;
			transform.position = v3;
		}
		// checkTrigger is set by PhunNuoc2 and fades the touched sprite by 0.008 alpha per frame,
		// which takes about 125 frames to go from 1 to 0.
		if (checkTrigger) {
			Color cl = obTrigger.GetComponent<SpriteRenderer>().color;
			cl.a -= 0.008f;
			obTrigger.GetComponent<SpriteRenderer>().color = cl;
			if (cl.a <= 0) {
				checkTrigger = false;
				obTrigger.SetActive (false);
				indexCheck++;
				Instantiate (effect, transform.position, Quaternion.identity);
				// For example, with checkIndex 3 the third faded target activates the next step
				// and hides this object. Earlier targets only stop the drag and move the hint to
				// the next remaining action.
				if (indexCheck == checkIndex) {
					NextHelp ();
					gameObject.SetActive (false);
				}
				statusDrap = false;
				MultiHelp ();
			}
		}
	}

	void OnMouseDown() {
		// checkDrap is set by Bebe and locks the object once it has been placed.
		if (checkDrap)
			return;
		statusDrap = true;
		startCheck = true;
		// With two colliders, index 1 is used while dragging and index 0 at rest; OnMouseUp swaps
		// them back.
		if (listBox.Length > 1) {
			listBox[1].enabled = true;
			listBox[0].enabled = false;
		}
		if (currenHelp == TypeHelp.Rac) {
			transform.parent.gameObject.GetComponent<SubGameObjectController>().EndHelp ();
			return;
		}
		if (currenHelp != TypeHelp.Multi) {
			// An endHelp z of 10 means the hint is hidden instead of being moved to endHelp.
			if (endHelp.z == 10)
				obHelp.SetActive (false);
			else
				obHelp.transform.position = endHelp;
		}
		else
			MultiHelp();
	}

	void OnMouseUp() {
		startCheck = false;
		// For KeoRun, statusDrap stays true after release, so the object keeps following the
		// pointer.
		if (currenHelp == TypeHelp.KeoRun)
			return;
		statusDrap = false;
		transform.position = savePos;
		if (currenHelp == TypeHelp.Rac) {
			transform.parent.gameObject.GetComponent<SubGameObjectController>().IsHelp ();
			return;
		}
		if (checkHelp) {
			obHelp.SetActive(true);
			obHelp.transform.position = beginHelp;
		}
		if (listBox.Length > 1) {
			listBox[1].enabled = false;
		}
		// listBox must have at least one element, because index 0 is used without a length check.
		listBox[0].enabled = true;
		if (ani != null)
			ani.SetInteger ("state", 0);
	}

	private bool statusDrap;	
	private bool checkTrigger;
	void OnTriggerEnter2D (Collider2D other) {
		if (other.gameObject.tag == tag) {
			if (currenHelp != TypeHelp.Rac)
				obHelp.SetActive (false);
			obTrigger = other.gameObject;
			// mess names a method on this object. For example, "Kill" runs Kill(), which acts on
			// obTrigger set just above.
			gameObject.SendMessage (mess, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnTriggerExit2D (Collider2D other) {
		if (other.gameObject.tag == tag) {
			// Leaving the target stops the fade in Update before it finishes.
			checkTrigger = false;
		}
	}

	private bool checkHelp;
	/// <summary>
	/// Shows the hint at the first obAction entry that is both active and rendered. If none
	/// qualifies, the hint is shown wherever it last was.
	/// </summary>
	void MultiHelp () {
		obHelp.SetActive(true);
		for (int i = 0; i < obAction.Length; i ++) {
			if (obAction[i].activeSelf && obAction[i].renderer.enabled) {
				obHelp.transform.position = obAction[i].transform.position;
				return;
			}
		}
	}

	/// <summary>
	/// Entry point for a step, reached through startHelp or through the previous step's NextHelp
	/// message.
	/// </summary>
	void IsHelp () {
		checkHelp = true;
		PlaySource ();
		if (!listBox[0].enabled)
			listBox[0].enabled = true;
		if (obHelp != null) {
			obHelp.SetActive (true);
			obHelp.transform.position = beginHelp;
		}
	}

	void DeactiveBox () {
		for (int i = 0; i < listBox.Length; i++) {
			listBox[i].enabled = false;
		}
	}

	void NextHelp () {
		obNext.SetActive (true);
		obNext.SendMessage ("IsHelp", SendMessageOptions.DontRequireReceiver);
		if (playEffect)
			Instantiate (effect, transform.position, Quaternion.identity);
	}

	void PlaySource () {
		if (PlayerPrefs.GetInt("Sound") == 0 && playSource)
			source.Play ();
	}


	private bool startCheck;
	private bool checkDrap;
	/// <summary>
	/// Places the object at actionPos, rotated 10 degrees on z and scaled to 0.75. It then locks
	/// dragging through checkDrap.
	/// </summary>
	void Bebe () {
		transform.position = actionPos;
		transform.rotation = Quaternion.Euler (transform.eulerAngles.x, transform.eulerAngles.y, 10);
		transform.localScale = new Vector3 (0.75f, 0.75f, 1f);
		obTrigger.GetComponent<MomyControll>().Bebe ();
		statusDrap = false;
		checkHelp = false;
		checkDrap = true;
		NextHelp ();
	}

	void Bethu () {
		// The argument is true only when checkIndex is 0.
		if (checkIndex == 0)
			obTrigger.GetComponent<MomyControll>().Bethu (true);
		else
			obTrigger.GetComponent<MomyControll>().Bethu (false);
		NextHelp();
		gameObject.SetActive (false);
	}
	
	void Deoyem () {
		obAction[0].SetActive (true);
		NextHelp();
		gameObject.SetActive (false);
	}

	void Hutsua () {
		RunAnimation ();
		obTrigger.GetComponent<CharacterController>().Hutsua ();
	}

	void XaphongTam () {

	}

	void Kill () {
		// Acts only while the mouse is held; startCheck is true between OnMouseDown and OnMouseUp.
		if (!startCheck)
			return;
		// Die increments indexCheck, so the comparison below already counts this target.
		obTrigger.GetComponent<ItemControl>().Die ();
		print (indexCheck);
		if (indexCheck >= checkIndex) {
			NextHelp();
			gameObject.SetActive (false);
		}
	}

	void Banchai() {
		// FadeOut3 lowers alpha by 0.1 per entry and counts the target once, only near zero. A
		// target therefore needs several entries before indexCheck moves.
		obTrigger.GetComponent<ItemControl>().FadeOut3();
		if (indexCheck == checkIndex) {
			indexCheck = 0;
			DeactiveBox();
			statusDrap = false;
			checkHelp = false;
			gameObject.SetActive(false);
			NextHelp();
		}
	}

	void Maysay() {
		obTrigger.GetComponent<ItemControl>().FadeOut2();
		if (indexCheck == checkIndex) {
			obAction[0].SetActive (false);
			indexCheck = 0;
			DeactiveBox();
			statusDrap = false;
			checkHelp = false;
			NextHelp();
			gameObject.SetActive (false);
		}
	}

	void PhunNuoc () {
		// Hides obAction entries in order, one per call, so obAction needs at least checkIndex
		// entries.
		obAction[indexCheck].SetActive(false);
		indexCheck ++;
		if (indexCheck == checkIndex) {
			indexCheck = 0;
			obTrigger.SetActive (false);
			DeactiveBox();
			NextHelp();
			gameObject.SetActive (false);
		}
	}

	void PhunNuoc2 () {
		checkTrigger = true;
	}

	void Launha () {
		obTrigger.GetComponent<ItemControl>().FadeOut2();
		// Compares against 1 instead of checkIndex. The object stays active and tweens back to
		// savePos through EndDrap.
		if (indexCheck == 1) {
			indexCheck = 0;
			DeactiveBox();
			statusDrap = false;
			checkHelp = false;
			EndDrap ();
			NextHelp();
			DeactiveObAction ();
		}
	}

	void Cobon () {
		obTrigger.GetComponent<ItemControl>().FadeOut3();
		if (indexCheck == checkIndex) {
			indexCheck = 0;
			DeactiveBox();
			statusDrap = false;
			checkHelp = false;
			gameObject.SetActive(false);
			NextHelp();
		}
	}

	void QuetMacNhen () {
		obTrigger.GetComponent<ItemControl>().FadeOut2();
		if (indexCheck == checkIndex) {
			indexCheck = 0;
			DeactiveBox();
			statusDrap = false;
			checkHelp = false;
			gameObject.SetActive (false);
			NextHelp();
			DeactiveObAction();
		}
	}

	void Rac () {
		statusDrap = false;
		checkHelp = false;
		// Every trigger counts; when the count reaches checkIndex, the parent's hint is hidden.
		indexCheck ++;
		if (indexCheck == checkIndex) {
			transform.parent.gameObject.GetComponent<SubGameObjectController>().HiddenHelp();
			NextHelp();
		}
	}

	void DeactiveObAction () {
		for (int i = 0 ; i < obAction.Length; i ++) {
			obAction[i].SetActive(false);
		}
	}

	void SavePosition () {
		savePos = transform.position;
	}

	/// <summary>
	/// Like RunAnimation but sets Animator state 2. Both disable all colliders, so no further
	/// triggers or drags occur.
	/// </summary>
	void RunAnimation2 () {
		DeactiveBox ();
		transform.position = actionPos;
		statusDrap = false;
		checkHelp = false;
		ani.SetInteger ("state", 2);
	}

	void Deactive () {
		gameObject.SetActive (false);
	}
	
	void RunAnimation () {
		DeactiveBox ();
		transform.position = actionPos;
		statusDrap = false;
		checkHelp = false;
		ani.SetInteger ("state", 1);
	}

	Vector3 savePos;
	Animator ani;
	void EndDrap () {
		// Returns to savePos over 1.5 seconds without deactivating, unlike
		// CharacterController.MoveToBegin.
		TweenParms parms = new TweenParms().Prop("position", savePos).Ease (EaseType.EaseOutSine);
		HOTween.To (transform, 1.5f, parms);
	}
}
