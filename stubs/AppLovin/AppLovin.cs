// Stand-in for the AppLovin plug-in: ads become ready on load; events go as words to the listener object's onAppLovinEventReceived.
using System;
using UnityEngine;

public static class AppLovin
{
    static string listener;
    static bool interstitialReady, rewardedReady;

    /// <summary>
    /// Both do nothing in this stub: the key is not kept and no SDK starts, unlike the plug-in,
    /// which stores the key and initializes the SDK.
    /// </summary>
    public static void SetSdkKey(string sdkKey) { }
    public static void InitializeSdk() { }
    public static void SetUnityAdListener(string gameObjectName) => listener = gameObjectName;

    static void Send(string word)
    {
        GameObject go = listener == null ? null : GameObject.Find(listener);
        if (go != null) go.SendMessage("onAppLovinEventReceived", word);
    }

    public static bool HasPreloadedInterstitial() => interstitialReady;
    public static bool IsIncentInterstitialReady() => rewardedReady;

    public static void PreloadInterstitial()
    {
        interstitialReady = !AdSimulation.LoadFails;
        if (!interstitialReady) Send("LOADINTERFAILED");
    }

    public static void LoadRewardedInterstitial()
    {
        rewardedReady = !AdSimulation.LoadFails;
        if (!rewardedReady) Send("LOADREWARDEDFAILED");
    }

    public static void ShowInterstitial()
    {
        if (!interstitialReady) return;
        interstitialReady = false;
        Console.WriteLine("Ad: AppLovin interstitial shown");
        Send("DISPLAYEDINTER");
        Send("HIDDENINTER");
    }

    public static void ShowRewardedInterstitial()
    {
        if (!rewardedReady) return;
        rewardedReady = false;
        Console.WriteLine("Ad: AppLovin reward video shown");
        Send("DISPLAYEDREWARDED");
        Send(AdSimulation.VideoClosedEarly ? "USERCLOSEDEARLY REWARDED" : "REWARDAPPROVEDINFO");
        Send("HIDDENREWARDED");
    }
}
