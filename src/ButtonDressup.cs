/*
 * A hover-scaled button. Each click spawns a copy of preItem showing the next image in a cycle of
 * level images. The copy is placed at this button's x and at the height of the previous item, and
 * it takes over as that reference item. A 0.75 s cooldown limits clicks. On an end button, the
 * first click hides the banner and opens both menus, but only when the TestConnect component
 * reports a connection.
 */
using UnityEngine;

public class ButtonDressup : MonoBehaviour {

    public GameObject preItem;
    bool check = false;
    int dem = 0;
    public int level;
    public int type;
    public GameObject obEnd;
    public bool isEnd;
    public GameObject menu1;
    public GameObject menu2;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnMouseEnter()
    {
        transform.localScale = new Vector3(1.2f, 1.2f, 1);
    }

    void OnMouseExit()
    {
        transform.localScale = new Vector3(1, 1, 1);
    }

    bool showEndOnce = true;
    private TestConnect Connect;
    void OnMouseDown()
    {
        if (isEnd)
        {
            Debug.Log("aaa");
            // showEndOnce limits the banner and menu change to the first click, even when the
            // connection check fails.
            if(showEndOnce)
            {
                showEndOnce = false;
                Connect = GameObject.Find("LoadAdsApp").GetComponent<TestConnect>();
                if(Connect.Connected)
                {
                    MyAdsManager.HideBanner();
                    GameObject.Find("Main Camera").GetComponent<FullScreen>().EnableBanner = false;
                    menu1.SetActive(true);
                    menu2.SetActive(true);
                }
            }
        }
        if (check)
        {
            return;
        }
        GameObject ob = Instantiate(preItem) as GameObject;
        ob.GetComponent<UseImageControl>().Show(dem);
        Vector3 v = transform.position;
        v.y = obEnd.transform.position.y;
        // The new item takes x from this button and y from obEnd. Because obEnd is then replaced
        // by the new item, later items keep the same height.
        ob.transform.position = v;
        ob.GetComponent<ItemMan1>().index = type;        
        dem++;
        if (dem >= level)
        {
            dem = 0;
        }
        check = true;
        obEnd = ob;
        Invoke("Colldown", 0.75f);
    }

    void Colldown()
    {
        check = false;
    }
}
