/*
 * Container of boxes: saves its start position, reveals all children when a collider tagged
 * checktag enters, and can bounce back to that position and re-enable child colliders.
 */
using UnityEngine;
using Holoville.HOTween;

public class UseSubGameobject : MonoBehaviour {

	public GameObject[] subs;
    private Vector3 savePos;
	public string checktag;
	// Use this for initialization
	void Start () {
		savePos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D(Collider2D other){
		if (other.gameObject.tag == checktag) {
						ActiveAll ();				}
	}
	void ActiveAll(){

		for (int i=0;i<transform.childCount;i++) {
			transform.GetChild(i).gameObject.SetActive(true);		}
	}
	public void ActiveSub(int index){
		subs[index].SetActive (true);
	}
	public void HiddenSub(int index){
		subs[index].SetActive (false);
	}
	public void MoveBegin(){
		TweenParms parms = new TweenParms()
			.Prop("position",savePos)
				.Ease(EaseType.EaseOutBounce);
		// Colliders come back only after the 1.5 s bounce to savePos ends, so the children take no
		// mouse input mid-move.
		HOTween.To(this.transform,1.5f,parms).ApplyCallback(CallbackType.OnComplete,EnableBoxAll);	}
	public void DisableBoxAll(){
		for (int i=0;i<transform.childCount;i++) {
			// Each child needs a Collider2D.
			transform.GetChild(i).gameObject.collider2D.enabled=false;		}
	}
	public void EnableBoxAll(){
		for (int i=0;i<transform.childCount;i++) {
			transform.GetChild(i).gameObject.collider2D.enabled=true;		}
	}
	void Batden(){
		// Needs at least three entries in subs.
		subs [0].SetActive (true);
		subs [1].SetActive (false);
		subs[2].SendMessage("IsHelp",SendMessageOptions.DontRequireReceiver);
	}
}
