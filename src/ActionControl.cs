/*
 * Runs one clickable or draggable step of a guided scene. A plain click sends the name of
 * curentState as a message to this object, which runs the matching method below. The drag types
 * (Keo, Keo2, Keo3) instead make the object follow the pointer and return on release, and a
 * trigger contact can start a fade that ends the step. Steps chain through NextHelp, which sends
 * IsHelp to obNext so the next step switches on its hint. Sound plays only while the Sound
 * preference is 0, which is also the value when the key is unset.
 */
using UnityEngine;
using Holoville.HOTween;

public class ActionControl : MonoBehaviour
{
    /// <summary>
    /// Set by Voiphun and cleared on trigger exit. While it is true, Update fades obTrigger out
    /// frame by frame.
    /// </summary>
    private bool checkTrigger;
    public bool playSound;

    public enum State
    {
        RunAnimation,
        RunAction,
        NextHelp,
        RunActionChangeImage,
        ChangeImage,
        ChangeZ,
        Visiable,
        ShowObject,
        HiddenObject,
        Next,
        Home,
        HiddenAndShow,
        Yes,
        No,
        ChoseLevel,
        CreateObject,
        Dacbiet,
        Plus,
        Voisen,
        Voisen2,
        Macta,
        ShowSach,
        BatDen
    }
    /// <summary>
    /// Its member name is sent as a message on click, so only names that match a method on this
    /// object do anything. Other names are ignored because of DontRequireReceiver.
    /// </summary>
    public State curentState;
    public enum TypeHelp
    {
        Scale,
        Chi,
        Keo,
        Keo2,
        Keo3
    }
    public TypeHelp currenHelp = TypeHelp.Chi;

    /// <summary>
    /// Static, so one value is shared by every instance in the scene.
    /// </summary>
    public static int indexCheck;
    public bool drap;
    public int value;
    public bool playSoundAwake = false;
    /// <summary>
    /// Name of the method messaged on this object when a collider tagged checkTag enters. For
    /// example, Voiphun starts the fade.
    /// </summary>
    public string messTrigger;

    private Vector3 saveScale;
    public GameObject obNext;
    public GameObject obHelp;

    public GameObject[] obAction;
    public GameObject effect;
    public bool playEffect = false;
    public AudioSource source;
    public bool statusDrap = false;
    /// <summary>
    /// Set to true only when the fade finishes. That stops the HelpDrap loop and blocks the Keo2
    /// release handling.
    /// </summary>
    private bool statusHelp = false;
    private Animator ani;

    public Vector3 begin;
    public Vector3 end;
    public Vector3 posAction;
    public bool startHelp;
    public string checkTag;
    private GameObject obTrigger;
    private Vector3 savePos;
    public Collider2D boxChange;
    /// <summary>
    /// savePos is captured before any hint runs and is the point that released drags return to.
    /// </summary>
    void Start()
    {
        savePos = transform.position;

        if (startHelp)
        {
            IsHelp();
        }

        if (currenHelp == TypeHelp.Keo)
        {
            HelpDrap();
        }

        saveScale = transform.localScale;
        if (PlayerPrefs.GetInt("Sound") == 0 && playSoundAwake)
        {
            source.Play();
        }

        ani = GetComponent<Animator>();
    }
    void Update()
    {
        // Keeping the object's own z means that following the pointer changes only x and y.
        if (statusDrap)
        {
            Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            worldPos.z = transform.position.z;
            transform.position = worldPos;
        }

        if (checkTrigger)
        {
            // Alpha drops by 0.008 each frame, so a fully opaque sprite reaches 0 after 125
            // frames. The time this takes depends on the frame rate.
            Color c = obTrigger.GetComponent<SpriteRenderer>().color;
            c.a -= 0.008f;
            obTrigger.GetComponent<SpriteRenderer>().color = c;
            if (c.a <= 0)
            {
                // When the fade ends, the touched object is hidden and the next step is started.
                // This object then hides itself, and statusHelp stays true.
                checkTrigger = false;
                obTrigger.SetActive(false);
                NextHelp();
                statusDrap = false;
                statusHelp = true;
                gameObject.SetActive(false);
            }
        }
    }

    void OnMouseDown()
    {
        if (currenHelp == TypeHelp.Keo || currenHelp == TypeHelp.Keo2 || currenHelp == TypeHelp.Keo3)
        {
            statusDrap = true;
        }

        // Keo3 hides the hint hand while dragging; under Dacbiet it also shows obAction[0].
        if (currenHelp == TypeHelp.Keo3)
        {
            obHelp.SetActive(false);
            if (curentState == State.Dacbiet)
            {
                obAction[0].SetActive(true);
            }

        }

        if (currenHelp == TypeHelp.Keo2)
        {
            // Keo2 parks the hint at end while the player drags.
            HelpDrap2();
            if (curentState == State.Dacbiet)
            {
                obAction[0].SetActive(true);
            }
        }

    }
    void OnMouseUp()
    {
        if (currenHelp == TypeHelp.Keo)
        {
            statusDrap = false;
            transform.position = savePos;
        }

        // statusDrap is checked so that only a release after a real drag resets Keo3. Under Plus
        // it returns to the local point begin instead of savePos.
        if (currenHelp == TypeHelp.Keo3 && statusDrap)
        {
            statusDrap = false;
            if (curentState == State.Plus)
            {
                transform.localPosition = begin;
            }
            else
            {
                transform.position = savePos;
            }
            // A positive value brings the hint back after each failed drop.
            if (value > 0)
            {
                obHelp.SetActive(true);
                if (curentState == State.Dacbiet)
                {
                    transform.GetChild(1).gameObject.SetActive(true);
                }
            }
        }

        // Under Dacbiet the first Keo2 release sets isStatic. From then on every release returns
        // early, and the object stays where it was dropped.
        if (currenHelp == TypeHelp.Keo2 && !statusHelp)
        {
            statusDrap = false;
            if (curentState == State.Dacbiet)
            {
                obAction[0].SetActive(false);
                isStatic = true;
            }

            if (isStatic == true)
            {
                return;
            }
            transform.position = savePos;
            obHelp.transform.position = begin;
        }
    }

    void OnMouseUpAsButton()
    {
        // Drag types never dispatch curentState, because releasing a drag also counts as a click.
        if (currenHelp == TypeHelp.Keo || currenHelp == TypeHelp.Keo2 || currenHelp == TypeHelp.Keo3)
        {
            return;
        }

        if (obHelp != null)
        {
            obHelp.SetActive(false);
        }

        transform.localScale = saveScale;
        gameObject.SendMessage(curentState.ToString(), SendMessageOptions.DontRequireReceiver);
    }

    private void ChangeImage()
    {
        // Disabling the collider blocks repeat clicks. The next step starts 5 seconds later.
        collider2D.enabled = false;
        GetComponent<UseImageControl>().Show(value);
        print("OK");
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            source.Play();
        }
        Invoke("NextHelp", 5);
    }

    /// <summary>
    /// Puts the hint on the object and tweens it to end over 1.5 s. When the tween completes it
    /// calls itself again, so the motion loops until statusHelp becomes true.
    /// </summary>
    void HelpDrap()
    {
        if (!statusHelp)
        {
            obHelp.transform.position = transform.position;
            TweenParms tweenParms = new TweenParms().Prop("position", end).Ease(EaseType.EaseOutSine);
            HOTween.To(obHelp.transform, 1.5f, tweenParms).
                ApplyCallback(CallbackType.OnComplete, HelpDrap);
        }
    }
    void HelpDrap2()
    {
        obHelp.transform.position = end;

    }
    private void IsHelp()
    {
        // playSound picks when source plays. When it is true, the sound plays here as the step
        // opens; when it is false, NextHelp plays it as the step closes.
        if (PlayerPrefs.GetInt("Sound") == 0 && playSound)
        {
            source.Play();
        }

        if (collider2D != null)
        {
            collider2D.enabled = true;
        }
        if (obHelp != null)
        {
            obHelp.SetActive(true);
        }

        if (currenHelp == TypeHelp.Keo2)
        {
            obHelp.transform.position = begin;
        }

        if (currenHelp == TypeHelp.Keo3)
        {
            for (int i = 0; i < obAction.Length; i++)
            {
                obAction[i].SetActive(true);
            }
        }


        if (drap)
        {
            HelpDrap();
        }

    }

    /// <summary>
    /// Keeps the touched object in obTrigger for the fade in Update, then runs the method named by
    /// messTrigger.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == checkTag)
        {

            if (currenHelp == TypeHelp.Keo2)
            {
                obHelp.SetActive(false);
            }
            obTrigger = other.gameObject;

            gameObject.SendMessage(messTrigger, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == checkTag)
        {
            checkTrigger = false;
        }
    }

    void Macta()
    {
        obAction[0].SetActive(true);
        NextHelp();
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Child 0 stays visible from here until EndVoisen hides it.
    /// </summary>
    void Voisen()
    {
        collider2D.enabled = false;
        transform.GetChild(0).gameObject.SetActive(true);
        NuocDang();
    }

    void Voisen2()
    {
        collider2D.enabled = false;
        transform.GetChild(0).gameObject.SetActive(true);
        HetBot();
    }
    /// <summary>
    /// EndVoisen is invoked after a fixed 5.5 s, whatever the two HetBot calls do.
    /// </summary>
    void HetBot()
    {
        obAction[0].GetComponent<Xaphong>().HetBot();
        obAction[1].GetComponent<Xaphong>().HetBot();
        Invoke("EndVoisen", 5.5f);
    }
    /// <summary>
    /// Adds 0.05 to the y scale every 0.1 s, which is 0.5 per second. This repeats until the scale
    /// passes 1, and then the step ends.
    /// </summary>
    void NuocDang()
    {
        Vector3 v = obAction[0].transform.localScale;
        v.y += 0.05f;
        obAction[0].transform.localScale = v;
        if (v.y > 1)
        {
            EndVoisen();
            return;
        }
        Invoke("NuocDang", 0.1f);
    }

    void EndVoisen()
    {
        collider2D.enabled = false;
        transform.GetChild(0).gameObject.SetActive(false);
        NextHelp();
    }

    void ShowSach()
    {
        obAction[0].SetActive(true);
        obAction[1].SetActive(false);
        collider2D.enabled = false;
    }

    void Voiphun()
    {
        checkTrigger = true;
    }
    void NextHelp()
    {
        // obNext is activated first so it is shown before it receives IsHelp.
        if (!obNext.activeSelf)
        {
            obNext.SetActive(true);
        }
        obNext.SendMessage("IsHelp", SendMessageOptions.DontRequireReceiver);
        if (playEffect)
        {
            Instantiate(effect);
        }
        if (source != null && PlayerPrefs.GetInt("Sound") == 0 && !playSound)
        {
            source.Play();
        }
    }
    void RunAnimation()
    {
        ani.SetInteger("state", 1);
    }
    void DeactiveBox()
    {
        collider2D.enabled = false;
    }
    void BatDen()
    {
        obAction[0].SetActive(true);
        obAction[1].SetActive(false);
        collider2D.enabled = false;
        NextHelp();
    }

    /// <summary>
    /// Tweens back to savePos over 1.5 s. It can be reached by name: AnimationController.NextHelp
    /// sends EndDrap to its obNext.
    /// </summary>
    public void EndDrap()
    {
        TweenParms tweenParms = new TweenParms().Prop("position", savePos).Ease(EaseType.EaseOutSine);
        HOTween.To(transform, 1.5f, tweenParms);
    }

    /// <summary>
    /// Once this is set, Keo2 releases no longer move the object or the hint back.
    /// </summary>
    bool isStatic = false;

    public void MoveSave()
    {
        TweenParms tweenParms = new TweenParms().Prop("position", savePos).Ease(EaseType.EaseOutSine);
        HOTween.To(transform, 1.5f, tweenParms);
    }

    void HiddenObject()
    {
        obAction[0].SetActive(false);
        NextHelp();
    }

    /// <summary>
    /// Starts this object's hint as usual, then calls Meu on obNext's CharacterController
    /// component.
    /// </summary>
    public void IsHelp2()
    {
        IsHelp();
        obNext.GetComponent<CharacterController>().Meu();
    }
}
