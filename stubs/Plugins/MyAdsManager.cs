// Ad service stand-in: the ad SDK is not rebuilt. Each call only logs a line.
using UnityEngine;

public static class MyAdsManager
{
    public static void ShowMoreGame() => Debug.Log("MyAdsManager: more games shown");

    public static void HideBanner() => Debug.Log("MyAdsManager: banner hidden");
}
