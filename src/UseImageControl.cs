/*
 * Drives a sprite: picks one at random or by index, may play a sound, fades out when hidden, and
 * on EndMove removes a touched object with the same tag and spawns an effect.
 */
using UnityEngine;

public class UseImageControl : MonoBehaviour {
	public Sprite[] sprite;
	private SpriteRenderer render;
	public bool random;
	public bool check;
	public int id;
	private bool visiable;
	public bool isBox;
	public AudioSource source;
	public bool checkZ;
	private GameObject obTrigger;
	public GameObject effect;
	// Use this for initialization
	void Start () {
		render = GetComponent<SpriteRenderer> ();
		if (random) {
			render.sprite= sprite[Random.Range(0,sprite.Length)];
				}
		if (isBox) {
			collider2D.enabled = true;		}
	}
	// Update is called once per frame
	void Update () {
		// SetIndex only stores id; the sprite is applied here on the next frame.
		if (check) {
			render.sprite = sprite [id];
			check = false;
				}
		if (visiable) {
			Color color = gameObject.GetComponent<SpriteRenderer>().color;
			// Alpha drops 0.005 per frame, so a fully opaque sprite reaches 0 after 200 frames.
			color.a -=0.005f;
			if(color.a<=0){
				color.a=0;
			}
			gameObject.GetComponent<SpriteRenderer>().color=color;
		}

	}
	void OnTriggerEnter2D(Collider2D other){
		if (other.gameObject.tag == gameObject.tag) {
			obTrigger=other.gameObject;
		}
	}
	void EndMove(){
		if (obTrigger != null) {
			Destroy(obTrigger);		}
		// Needs at least one child.
		Destroy (transform.GetChild (0).gameObject);
		Instantiate (effect, transform.position, Quaternion.identity);
		GameObject.FindGameObjectWithTag("RandomSound").GetComponent<SoundList>().PlayRandom();
	}
	public void Show(int index){
		// Show can run before Start, so the renderer is fetched here if it is missing.
		if (render == null) {
			render = GetComponent<SpriteRenderer> ();				}
		if (checkZ) {
			Vector3 pos = transform.localPosition;
			if(index==4){
				pos.z=-3f;			}
			else{
				pos.z=-1f;			}
			transform.localPosition=pos;
				}
		if (index == -1) {
			render.sprite=null;
				} else {
			render.sprite = sprite [index];				}
			id = index;
		if (PlayerPrefs.GetInt ("Sound") == 0 && source != null) {
			// Range(0,3) yields 0, 1 or 2, so the sound plays on about one call in three, and only
			// when the "Sound" setting is 0.
			int ran=Random.Range(0,3);
			if(ran==1){
			source.Play();
			}		}

	}
	public void SetIndex(int index){
		id = index;
		check = true;
			}
	void Hidden(){
		visiable = true;
	}
	void SetStateDefault(){
		print ("acx");
		Animator ani = GetComponent<Animator> ();
		ani.SetInteger ("state", 0);	}
	public void Show1(){
		Show (1);	}
	public void Show2(){
		Show (2);	}
	public void Show3(){
		collider2D.enabled = false;
		GetComponent<SpriteRenderer> ().sprite=null;	}
}
