// Stand-in for the ad service: a rewarded video that plays at once and always rewards.
using System;
using UnityEngine;

public class AdvertManager : MonoBehaviour
{
    static AdvertManager s_Instance;

    // The live one in the scene (found again after a scene load).
    public static AdvertManager Instance
    {
        get
        {
            if (s_Instance == null) s_Instance = FindObjectOfType<AdvertManager>();
            return s_Instance;
        }
    }

    // Every caller passes false for showLoading; the video here needs no loading screen.
    public void CreateRewardAd(Action<bool, int, string> onReward, bool showLoading)
    {
        Debug.Log("[ad] rewarded video shown");
        onReward(true, 0, "");
    }
}
