/*
 * Polls lk every frame until its active flag equals active. It then plays the sound, switches on
 * each object in obActive and, if help is set, sends each one IsHelp. Finally it deactivates
 * itself, so it fires once for each time it is enabled.
 */
using UnityEngine;

public class ActiveWithObject : MonoBehaviour
{

    public bool active;
    public GameObject lk;
    public GameObject[] obActive;
    public bool help;
    public GameObject sound;

    void Start()
    {

    }

    void Update()
    {
        if (lk.activeSelf == active)
        {
            if (sound != null)
            {
                sound.GetComponent<PlaySoundController>().Play();
            }
            for (int i = 0; i < obActive.Length; i++)
            {
                obActive[i].SetActive(true);

                if (help)
                {
                    obActive[i].SendMessage("IsHelp", SendMessageOptions.DontRequireReceiver);
                }
            }
            gameObject.SetActive(false);
        }
    }
}
