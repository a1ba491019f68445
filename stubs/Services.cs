// Stand-ins for the ad plugin (AdMobAndroid, AdMobAndroidManager, AdMobAdPlacement,
// AdMobAndroidAd) and the analytics client (GoogleAnalytics): they print what they would show or
// send. An interstitial request loads at once; showing one prints it and then it is dismissed.
using System;
using UnityEngine;

public enum AdMobAdPlacement { TOP_LEFT, TOP_CENTER, TOP_RIGHT, BOTTOM_LEFT, BOTTOM_CENTER, BOTTOM_RIGHT }

public enum AdMobAndroidAd { IABBanner, IABLeaderboard }

// No stand-in ad fails or leaves the app, so those three events keep the plugin's shape only.
#pragma warning disable CS0067
public static class AdMobAndroidManager
{
    public static event Action receivedAdEvent;
    public static event Action<string> failedToReceiveAdEvent;
    public static event Action interstitialReceivedAdEvent;
    public static event Action<string> interstitialFailedToReceiveAdEvent;
    public static event Action interstitialDismissingScreenEvent;
    public static event Action leavingApplicationEvent;
#pragma warning restore CS0067

    internal static void BannerReceived() => receivedAdEvent?.Invoke();
    internal static void InterstitialReceived() => interstitialReceivedAdEvent?.Invoke();
    internal static void InterstitialDismissed() => interstitialDismissingScreenEvent?.Invoke();
}

public static class AdMobAndroid
{
    static string banner;
    static bool interstitialReady;

    public static void setTestDevices(string[] devices) { }

    public static void createBanner(string unitId, AdMobAndroidAd size, AdMobAdPlacement placement)
    {
        banner = unitId + " " + size + " " + placement;
        Engine.Print("[ads] banner shown " + banner);
        AdMobAndroidManager.BannerReceived();
    }

    public static void destroyBanner()
    {
        if (banner == null) return;
        Engine.Print("[ads] banner removed " + banner);
        banner = null;
    }

    public static bool isInterstitialReady() => interstitialReady;

    public static void requestInterstitial(string unitId)
    {
        Engine.Print("[ads] interstitial requested " + unitId);
        interstitialReady = true;
        AdMobAndroidManager.InterstitialReceived();
    }

    public static void displayInterstitial()
    {
        if (!interstitialReady) return;
        interstitialReady = false;
        Engine.Print("[ads] interstitial shown");
        Engine.Print("[ads] interstitial dismissed");
        AdMobAndroidManager.InterstitialDismissed();
    }
}

public static class GoogleAnalytics
{
    public static void recordEvent(string name) => Engine.Print("[analytics] " + name);
}
