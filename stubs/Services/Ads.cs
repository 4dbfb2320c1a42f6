// Stand-ins for the ad SDKs (AdMob, Chartboost, AdBuddiz, MoPub banners). Each prints what it is
// asked. An interstitial that a network was asked to load or show is the one the device opens:
// the host's `ad open` raises that network's open event and `ad close` its close event.
using System;
using UnityEngine;

/// <summary>Host-facing: the full-screen interstitial of the network that has one.</summary>
public static class Interstitials
{
	internal static string network;
	internal static bool open;

	internal static void Ready(string name)
	{
		network = name;
		Engine.Print(name + ": interstitial ready");
	}

	public static void Open() { Switch(true); }
	public static void Close() { Switch(false); }

	static void Switch(bool opening)
	{
		if (network == null || open == opening)
		{
			Engine.Print(opening ? "ads: no interstitial to open" : "ads: no interstitial is open");
			return;
		}
		open = opening;
		Engine.Print(network + (opening ? ": interstitial opened" : ": interstitial closed"));
		if (network == "admob") AdMobManager.Raise(opening);
		else if (network == "chartboost") ChartboostManager.Raise(opening);
		else AdBuddizManager.Raise(opening);
	}
}

public static class AdMobAndroid
{
	public static void LoadInterstitial() { Interstitials.Ready("admob"); }
}

public static class AdMobManager
{
	public static event Action didAdOpenedEvent;
	public static event Action didAdClosedEvent;
	internal static void Raise(bool opened) { (opened ? didAdOpenedEvent : didAdClosedEvent)?.Invoke(); }
}

public static class Chartboost
{
	public static void StartCB() { Engine.Print("chartboost: session started"); }
	public static void StopCB() { Engine.Print("chartboost: session stopped"); }
	public static void ShowInterstitial() { Interstitials.Ready("chartboost"); }
}

public static class ChartboostManager
{
	public static event Action<string> didShowInterstitialEvent;
	public static event Action<string> didCloseInterstitialEvent;
	internal static void Raise(bool opened) { (opened ? didShowInterstitialEvent : didCloseInterstitialEvent)?.Invoke("Default"); }
}

public static class AdBuddizChartboostInterstitialDummy
{
	public static void ShowInterstitial(string location) { Interstitials.Ready("adbuddiz"); }
}

public static class AdBuddizManager
{
	public static event Action didShowAd;
	public static event Action didHideAd;
	internal static void Raise(bool opened) { (opened ? didShowAd : didHideAd)?.Invoke(); }
}

public static class MoPub
{
	public static void Init(string adUnitId, string keywords, int x, int y) { Engine.Print("mopub: banner " + adUnitId + " at " + x + ", " + y); }
	public static void Reposition(int bannerId, int x, int y) { Engine.Print("mopub: banner moved to " + x + ", " + y); }
	public static void DestroyBanner(int bannerId) { Engine.Print("mopub: banner destroyed"); }
}
