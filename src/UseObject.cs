/*
 * Pulses as part of a hint chain. When chosen, it tweens to chosePos, shows obOpen and sends every
 * obClose object to endPos, where that object destroys itself. It can also move between a default
 * spot and chosePos, setting animator states.
 */
using UnityEngine;
using Holoville.HOTween;
public class UseObject : MonoBehaviour {
	public GameObject obOpen;
	public GameObject[] obClose;
	public GameObject nextHelp;
	public Vector3 endPos;
	public Vector3 chosePos;
	public bool isStart;
	private Vector3 staticPos;
	private Animator ani;
	public AudioSource source;
	private bool checkSound;
	// Use this for initialization
	void Start () {
		ani = GetComponent<Animator>();
		staticPos = transform.position;
		// The default spot keeps the starting y and z but fixes x at -5.
		staticPos.x = -5;
		if(isStart){
			Help();
		}
	}
	// Update is called once per frame
	void Update () {	
	}
	void OnMouseUpAsButton(){
	}
	public void ChoseChar(){
		collider2D.enabled = false;
		TweenParms tweenAs = new TweenParms()
			.Prop("position",chosePos)
				.Ease(EaseType.EaseOutSine);
		HOTween.To(this.transform,1f,tweenAs).ApplyCallback(CallbackType.OnComplete,ShowOb);
		for (int i=0;i<obClose.Length;i++) {
			if(obClose[i]==null){
				continue;			}
			obClose[i].collider2D.enabled=false;
			obClose[i].GetComponent<UseObject>().MoveToEnd();
		}
		DontDesTroy();
	}
	void ShowOb(){
		obOpen.SetActive (true);	}
	public void MoveToEnd(){
		TweenParms tweenAs = new TweenParms()
			.Prop("position",endPos)
				.Ease(EaseType.EaseOutSine);
		HOTween.To(this.transform,1f,tweenAs).ApplyCallback(CallbackType.OnComplete,Des);	}
	public void Help(){
		// Objects with a disabled collider, such as after ChoseChar, skip the pulse and end the
		// hint chain.
		if (!collider2D.enabled) {
			return;		}
		TweenParms tweenAs = new TweenParms()
			.Prop("localScale",new Vector3(1.1f,1.1f,1))
				.Ease(EaseType.EaseOutSine);
		// Scales to 1.1 over 0.75 s, then Help2 returns it to 1 over 0.75 s, then NextHelp starts
		// the same pulse on nextHelp. A chain that links back keeps cycling until some collider is
		// disabled.
		HOTween.To(this.transform,0.75f,tweenAs).ApplyCallback(CallbackType.OnComplete,Help2);
		if (PlayerPrefs.GetInt ("Sound") == 0 && source != null) {
			source.Play(); }
					isStart = false;
	}
	void Help2(){
		TweenParms tweenAs = new TweenParms()
			.Prop("localScale",new Vector3(1,1,1))
				.Ease(EaseType.EaseOutSine);
		HOTween.To(this.transform,0.75f,tweenAs).ApplyCallback(CallbackType.OnComplete,NextHelp);	}
	void NextHelp(){
		if (nextHelp == null) {
			return;}
		nextHelp.GetComponent<UseObject> ().Help ();
	}
	void Des(){
		// Each leaving object activates the third child of the object tagged UiDialog, which must
		// have at least three children.
		GameObject.FindGameObjectWithTag ("UiDialog").transform.GetChild (2).gameObject.SetActive (true);
		Destroy (gameObject);	}

	public void DontDesTroy(){
				DontDestroyOnLoad (gameObject);	}
	public void MoveToDefault(){
		transform.position=staticPos;
	}
	public void MoveDefault(){
		TweenParms tweenAs = new TweenParms()
			.Prop("position",staticPos)
				.Ease(EaseType.EaseOutSine);
		HOTween.To(this.transform,1f,tweenAs);
		// State 0 is set as the return move starts; Learn sets 1 once MoveAction reaches chosePos.
		ani.SetInteger("state",0);
	}
	public void MoveAction(){
		TweenParms tweenAs = new TweenParms()
			.Prop("position",chosePos)
				.Ease(EaseType.EaseOutSine);
		HOTween.To(this.transform,1f,tweenAs).ApplyCallback(CallbackType.OnComplete,Learn);	}
	public void Learn(){
		ani.SetInteger("state",1);
		GameObject.FindGameObjectWithTag ("TT").GetComponent<CharacterController>().Learn ();
					}
	public void Normal(){
		 
	}
}
