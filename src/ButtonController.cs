/*
 * Button behaviour for menus and the end of a level. A click sends the name of curentState to this
 * object, and the method with that name runs. These methods load scenes, record level progress in
 * player preferences, cycle images, and capture the camera view to a PNG held in a static buffer
 * that Save writes to a file. While help is true the button pulses in Update.
 */
using UnityEngine;
using System.IO;
using Holoville.HOTween;
using System;

public class ButtonController : MonoBehaviour
{

    public enum State
    {
        Next,
        Home,
        NextState,
        BackState,
        MoreGame,
        StartGame,
        EndGame,
        Capture,
        UseNextImage,
        Close,
        Save,
        ShowOb,
        UseOb,
        StopLearn
    }


    public State curentState;

    public int level;
    public GameObject obClose;
    public GameObject obOpen;
    private int checkTurn;
    public GameObject nextButton;
    public AudioSource source;
    public bool help;

    public GameObject effect;
    int scaleDirection;
    int dem;
    /// <summary>
    /// Static, so a Capture on one button can be saved by another.
    /// </summary>
    static byte[] bytes;
	
	public RenderTexture rt;

    public GameObject nextHelp;
    void Start()
    {
        scaleDirection = 1;
        dem = 0;
    }

    void Update()
    {
        if (help)
        {
            Vector3 scale = transform.localScale;
            // The scale bounces between 1 and 1.15 at one third of a unit per second. Starting
            // from 1, it reaches the top in about 0.45 s and then turns back.
            if (scale.y >= 1.15f)
            {
                scaleDirection = -1;
            }
            if (scale.y <= 1)
            {
                scaleDirection = 1;
            }
            scale.y += scaleDirection * Time.deltaTime / 3;
            scale.x += scaleDirection * Time.deltaTime / 3;
            transform.localScale = scale;
        }
    }

    void OnMouseEnter()
    {
        transform.localScale = new Vector3(1.2f, 1.2f, 1);
    }

    void OnMouseExit()
    {
        transform.localScale = new Vector3(1, 1, 1);
    }

    void OnMouseUpAsButton()
    {
        gameObject.SendMessage(curentState.ToString(), SendMessageOptions.DontRequireReceiver);
    }

    void Home()
    {
        Application.LoadLevel("Home");
    }

    void Next()
    {
        if (PlayerPrefs.GetInt("Sound") == 0 && source != null)
        {
            source.Play();
        }
        // The unlocked level is only raised, never lowered. Replaying level 2 when Level is
        // already 5 leaves Level at 5 but sets Scene to 3.
        if (PlayerPrefs.GetInt("Level", 1) < level + 1)
        {
            PlayerPrefs.SetInt("Level", (level + 1));
        }
        PlayerPrefs.SetInt("Scene", level + 1);
        Application.LoadLevel("Loading");
    }

    void NextState()
    {
        if (PlayerPrefs.GetInt("Sound") == 0 && source != null)
        {
            source.Play();
        }
        obClose.SetActive(false);
        obOpen.SetActive(true);
        nextButton.SetActive(true);
        gameObject.SetActive(false);
    }
    void BackState()
    {
        if (PlayerPrefs.GetInt("Sound") == 0 && source != null)
        {
            source.Play();
        }
        obClose.SetActive(false);
        obOpen.SetActive(true);
        nextButton.SetActive(true);
        gameObject.SetActive(false);
    }

    void MoreGame()
    {
        MyAdsManager.ShowMoreGame();
    }

    void StartGame()
    {
        Application.LoadLevel("ChoseLevel");
       
    }

    void EndGame()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            source.Play();
        }
        obClose.SetActive(false);
        obOpen.SetActive(true);
        renderer.enabled = false;
        collider2D.enabled = false;
        // The object tagged Banh eases to a fixed point over 2 s. PlayEffect then reveals the next
        // button and the Cam objects.
        GameObject ob = GameObject.FindGameObjectWithTag("Banh");
        Vector3 v = ob.transform.position;
        v.x = -0.11f;
        v.y = -0.94f;
        TweenParms tweenParms = new TweenParms().Prop("position", v).Ease(EaseType.EaseInQuint);
        HOTween.To(ob.transform, 2, tweenParms).
                ApplyCallback(CallbackType.OnComplete, PlayEffect);
    }
    void PlayEffect()
    {
        nextButton.SetActive(true);
        // A tag lookup skips inactive objects, so all loaded objects are searched for the Cam one.
        foreach (GameObject ob in Resources.FindObjectsOfTypeAll(typeof(GameObject)))
        {
            if (ob.tag == "Cam")
            {
                ob.SetActive(true);
            }
        }
    }
    void ShowEffect()
    {
        if (effect != null)
        {
            Instantiate(effect);
        }
    }

    void UseNextImage()
    {
        UseOb();
        help = false;
        obOpen.GetComponent<UseImageControl>().Show(dem);
        if (effect != null)
        {
            Instantiate(effect, obOpen.transform.position, Quaternion.identity);
        }
        // dem cycles from 0 to level − 1; with level 3 the images shown are 0, 1, 2, 0, and so on.
        dem++;
        if (dem >= level)
        {
            dem = 0;
        }
    }

    void Capture()
    {
        // The main camera is rendered into rt and its pixels are copied into a new texture. Both
        // targetTexture and RenderTexture.active are then reset so normal rendering goes back to
        // the screen.
        Camera cam = GameObject.Find("Main Camera").GetComponent<Camera>();
        cam.targetTexture = rt;
        cam.Render();

        RenderTexture.active = rt;
        Texture2D image = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
        image.ReadPixels(new Rect(0, 0, image.width, image.height), 0, 0);
        image.Apply();
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            source.Play();
        }
        // The pivot (0.5, 0.5) centres the sprite on obOpen's position.
        Sprite photo = Sprite.Create(image, new Rect(0,0,image.width,image.height), new Vector2(0.5f,0.5f));
        obOpen.SetActive(true);
        obOpen.GetComponent<ImageControl>().Show(photo);       
	bytes = image.EncodeToPNG();
        cam.targetTexture = null;
        RenderTexture.active = null;
    }

    void Save()
    {
        // The file name carries the current time, so each save creates a new file. bytes is only
        // filled by Capture, so Capture must run before this.
        string path = "/mnt/sdcard/Twins Baby Care and Feeding_" + DateTime.Now.ToString("hhmmssMMddyyyy") + ".png";
        File.WriteAllBytes(path, bytes);
       
	obClose.SetActive(false);
        if (obOpen != null)
        {
            obOpen.SetActive(true);
        }
        nextHelp.SendMessage("IsHelp", SendMessageOptions.DontRequireReceiver);
    }

    void Close()
    {
        obClose.SetActive(false);
        if (obOpen != null)
        {
            obOpen.SetActive(true);
        }
        nextHelp.SendMessage("IsHelp", SendMessageOptions.DontRequireReceiver);
    }

    void IsHelp()
    {
        // Capture buttons start their pulse without sound.
        if (PlayerPrefs.GetInt("Sound") == 0 && source != null && curentState != State.Capture)
        {
            source.Play();
        }

        help = true;
    }

    void ShowOb()
    {
        if (obOpen != null)
        {
            obOpen.SetActive(true);
        }
    }

    bool checkOb = false;

    /// <summary>
    /// checkOb makes ShowNew run only once, 7 s after the first use. Later calls do nothing.
    /// </summary>
    void UseOb()
    {
        if (checkOb)
        {
            return;
        }
        checkOb = true;
        Invoke("ShowNew",7);
    }

    void ShowNew()
    {
        if (nextButton != null)
            nextButton.SendMessage("IsHelp",SendMessageOptions.DontRequireReceiver);
    }

    void StopLearn()
    {
        obClose.GetComponent<CharacterController>().MoveToBegin();
    }
}
