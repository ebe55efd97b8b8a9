/*
 * Picks coutHelp distinct random item numbers. Each Show call waits 2 s, shows the next pick's
 * sprite on item while this object scales up and back down, and then calls IsHelp on that item.
 * Once all picks are used, endGame gets IsHelp.
 */
using UnityEngine;
using Holoville.HOTween;
public class Thinkcontroller : MonoBehaviour {
	public GameObject item;
	public GameObject[] listItem;
	public int coutHelp;
	public GameObject endGame;
	private int[] listHelp;
	private int dem;
	private bool check;
	// Use this for initialization
	void Start () {
		listHelp = new int[coutHelp];
		while (dem<coutHelp) {
			check=true;
			// Starting at 1 keeps picks from matching the array's zero defaults; for example, 5
			// items with coutHelp 3 could give [4,1,5].
			int ran=Random.Range(1,listItem.Length+1);
			for(int i=0;i<coutHelp;i++){
				if(ran==listHelp[i]){
					check=false;
					break;
				}
			}
			if(check){
				listHelp[dem]=ran;
				dem++;
				print(ran);
			}
		}
		dem = 0;
	}
	// Update is called once per frame
	void Update () {
	
	}
	public void Show(){
		Invoke ("ShowThink", 2f);
	}
	void ShowThink(){
		if (dem == coutHelp) {
			EndGame();
			return;

				}
		Vector3 scale = Vector3.one;
		// Picks are 1-based, hence the -1.
		item.GetComponent<UseImageControl>().Show(listHelp[dem]-1);
			TweenParms parms = new TweenParms().Prop("localScale",scale);
			HOTween.To(this.transform,1f,parms).ApplyCallback(CallbackType.OnComplete,Waiting);
	}
	void Waiting(){
		Invoke ("Close", 2f);
	}
	void Close(){
		Vector3 scale = Vector3.zero;
		TweenParms parms = new TweenParms().Prop("localScale",scale);
		HOTween.To(this.transform,1f,parms).ApplyCallback(CallbackType.OnComplete,End);
	}
	void End(){
		listItem[listHelp[dem]-1].GetComponent<ItemController>().IsHelp ();
		dem++;
	}
	void EndGame(){
		endGame.SendMessage("IsHelp", SendMessageOptions.DontRequireReceiver);
	}
}
