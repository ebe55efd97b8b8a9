using UnityEngine;

public class ActiveSub : MonoBehaviour {

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Child 0 is visible only while the pointer is held on this object.
    /// </summary>
    void OnMouseDown()
    {
        transform.GetChild(0).gameObject.SetActive(true);
    }

    void OnMouseUp()
    {
        transform.GetChild(0).gameObject.SetActive(false);
    }
}
