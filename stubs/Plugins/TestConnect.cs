// Ad service stand-in: the ad SDK's connection check, on the LoadAdsApp object. Never connected here
// unless a test sets it.
using UnityEngine;

public class TestConnect : MonoBehaviour
{
    public bool Connected;
}
