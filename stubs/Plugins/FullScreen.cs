// Ad service stand-in: the full-screen ad behaviour on the Main Camera; only its banner switch.
using UnityEngine;

public class FullScreen : MonoBehaviour
{
    public bool EnableBanner = true;
}
