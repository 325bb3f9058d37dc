// Stand-in for the IronSource ads SDK: loadInterstitial makes an interstitial ready, a rewarded
// video is always available, and showing an ad finishes at once: the reward for a rewarded video,
// then the "closed" callback for both.
using System;
using UnityEngine;

public class IronSourcePlacement
{
}

public static class IronSourceEvents
{
	public static Action onInterstitialAdClosedEvent;
	public static Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
	public static Action onRewardedVideoAdClosedEvent;
}

public class IronSource
{
	public static IronSource Agent = new IronSource ();
	bool interstitialReady;

	public void loadInterstitial ()
	{
		interstitialReady = true;
	}

	public bool isInterstitialReady ()
	{
		return interstitialReady;
	}

	public bool isRewardedVideoAvailable ()
	{
		return true;
	}

	public void showInterstitial ()
	{
		Debug.Log ("Ad: interstitial shown");
		interstitialReady = false;
		IronSourceEvents.onInterstitialAdClosedEvent?.Invoke ();
	}

	public void showRewardedVideo ()
	{
		Debug.Log ("Ad: rewarded video shown");
		IronSourceEvents.onRewardedVideoAdRewardedEvent?.Invoke (new IronSourcePlacement ());
		IronSourceEvents.onRewardedVideoAdClosedEvent?.Invoke ();
	}
}
