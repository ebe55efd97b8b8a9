/*
 * Runs one step of a guided scene. A click sends curentState's name as a message to this object,
 * which runs the matching method. With Keo, pressing the object instead makes it follow the
 * pointer and releasing it puts it back at its start position. NextHelp passes control on by
 * sending IsHelp to obNext. Any object tagged checkTag that touches this one is switched off.
 */
using UnityEngine;
using Holoville.HOTween;


public class ActionController : MonoBehaviour
{
    public enum State
    {
        RunAnimation,
        RunAction,
        NextHelp,
        RunActionChangeImage,
        ChangePosAndImage,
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
        ShowActionObject
    }
    public State curentState;
    public enum TypeHelp
    {
        Scale,
        Chi,
        Keo
    }
    /// <summary>
    /// Keo selects drag mode. All other values act as a click button.
    /// </summary>
    public TypeHelp currenHelp = TypeHelp.Chi;
    
    public bool drap;
    public int value;
    public bool playSoundAwake = false;

    private Vector3 saveScale;
    public GameObject obNext;
    public GameObject obHelp;
    
    public GameObject[] obAction;
    public GameObject effect;
    public bool playEffect = false;
    public AudioSource source;
    private bool statusDrap = false;
    /// <summary>
    /// Nothing in this class sets this to true, so the HelpDrap loop keeps repeating once started.
    /// </summary>
    private bool statusHelp = false;
    
    public Vector3 begin;
    public Vector3 end;
    public bool startHelp;
    public string checkTag;
    private Vector3 savePos;
    public bool playSound;
    void Start()
    {
        // savePos is recorded before any hint runs and is where a released drag returns to.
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
        
    }

    void Update()
    {
        if (statusDrap)
        {

            // Dragging freezes while the game is paused at time scale 0.
            if (Time.timeScale == 0)
            {
                return;
            }

            Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            worldPos.z = transform.position.z;
            transform.position = worldPos;
        }
    }

    void OnMouseDown()
    {
        if (currenHelp == TypeHelp.Keo)
        {
            statusDrap = true;
        }
    }

    void OnMouseUp()
    {
        if (currenHelp == TypeHelp.Keo)
        {
            statusDrap = false;
            transform.position = savePos;
        }
    }
    void OnMouseUpAsButton()
    {

        // A Keo release also fires this event, so it must not dispatch curentState.
        if (currenHelp == TypeHelp.Keo)
        {
            return;
        }
        obHelp.SetActive(false);
        transform.localScale = saveScale;        
        gameObject.SendMessage(curentState.ToString(),SendMessageOptions.DontRequireReceiver);
    }
    
    /// <summary>
    /// Each cycle puts the hint at begin and tweens it to end over 1.5 s. On completion it starts
    /// again.
    /// </summary>
    void HelpDrap()
    {
        if (!statusHelp)
        {
            obHelp.transform.position = begin;
            TweenParms tweenParms = new TweenParms().Prop("position", end).Ease(EaseType.EaseOutSine);
            HOTween.To(obHelp.transform, 1.5f, tweenParms).
                ApplyCallback(CallbackType.OnComplete, HelpDrap);
        }
    }
    private void IsHelp()
    {
        // Sound plays here when playSound is true. Otherwise NextHelp plays it when the step ends.
        if (PlayerPrefs.GetInt("Sound") == 0 &&  playSound)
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
        if (drap)
        {
            HelpDrap();
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == checkTag)
        {
            other.gameObject.SetActive(false);
        }
    }

    void HiddenOther()
    {
        
    }

    void RunAnimation()
    {
        // value is passed straight on as the animator's state, so one script can trigger different
        // clips.
        GetComponent<Animator>().SetInteger("state", value);
    }

    void DeactiveBox()
    {
        gameObject.collider2D.enabled = false;
    }

    /// <summary>
    /// Unlike a click, this does not switch obNext on. An inactive obNext will not start its hint.
    /// </summary>
    void NextHelp()
    {
        obNext.SendMessage("IsHelp", SendMessageOptions.DontRequireReceiver);
        if (playEffect)
        {
            Instantiate(effect);
        }
        if (source!= null && PlayerPrefs.GetInt("Sound") == 0 && !playSound)
        {
            source.Play();
        }
    }

    void ShowActionObject()
    {
        obAction[0].SetActive(true);
        NextHelp();
    }
}
