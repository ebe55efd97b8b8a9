/*
 * Watches interactive and, the first time it finds that object inactive, sets this object's
 * animator state to 1. After that, check stops any further polling.
 */
using UnityEngine;

public class ActionWithObject : MonoBehaviour {
    
    bool check = false;
    public GameObject interactive;
    Animator ani;
    void Start()
    {
        ani = GetComponent<Animator>();
    }

    void Update()
    {
        if (!check)
        {
            if (!interactive.activeSelf)
            {
                check = true;
                ani.SetInteger("state",1);
            }
        }
    }
}
