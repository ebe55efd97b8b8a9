/*
 * Clicking hides the hint, plays the animation given by index and locks further clicks until
 * IsHelp re-enables them. Nothing in this class calls NextHelp, so it runs only when reached by
 * name. It resets obNext, starts the next hint, calls Nomarl on the object tagged momy, and then
 * hides this object.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour {

    Animator ani;
    public int index;
    public GameObject help;
    public GameObject obNext;
    public GameObject nextHelp;
    public GameObject be2;
    void Start()
    {
        ani = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnMouseDown()
    {
        help.SetActive(false);
        PlayAni(index);
        collider2D.enabled = false;
    }

    void PlayAni(int state)
    {
        ani.SetInteger("state",state);
    }

    void IsHelp()
    {
        collider2D.enabled = true;
        help.SetActive(true);
    }

    void NextHelp()
    {
        // Scale and rotation are reset before obNext is sent EndDrap, so the tween back starts
        // from an upright, unscaled state.
        obNext.transform.localScale = Vector3.one;
        obNext.transform.rotation = Quaternion.Euler(Vector3.zero);
        obNext.SendMessage("EndDrap", SendMessageOptions.DontRequireReceiver);
        nextHelp.SetActive(true);
        nextHelp.SendMessage("IsHelp", SendMessageOptions.DontRequireReceiver);
        GameObject.FindGameObjectWithTag("momy").GetComponent<MomyControll>().Nomarl();
        if (be2 != null)
        {
            be2.GetComponent<CharacterController>().Meu();
        }
        gameObject.SetActive(false);
    }
}
