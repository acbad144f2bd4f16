// Stand-in for the ironSource ads SDK: a rewarded video is always available and interstitials load at once; ads play instantly.
using System;
using UnityEngine;

public class IronSource {
	static IronSource agent = new IronSource();
	bool interstitialReady;

	static IronSource() {
		UnityStandIn.Engine.OnReset += delegate { agent.interstitialReady = false; };
	}

	public static IronSource Agent {
		get { return agent; }
	}

	public void init(string appKey, params string[] adUnits) {
		Debug.Log("[ironSource] init '" + appKey + "' " + string.Join(",", adUnits));
	}

	public void shouldTrackNetworkState(bool track) {
	}

	public void onApplicationPause(bool pause) {
		Debug.Log("[ironSource] pause " + pause);
	}

	public bool isInterstitialReady() {
		return interstitialReady;
	}

	public void loadInterstitial() {
		Debug.Log("[ironSource] load interstitial");
		interstitialReady = true;
		IronSourceEvents.raiseInterstitialAdReady();
	}

	public void showInterstitial() {
		if (!interstitialReady) {
			return;
		}
		Debug.Log("[ironSource] interstitial");
		interstitialReady = false;
		IronSourceEvents.raiseInterstitialAdClosed();
	}

	public bool isRewardedVideoAvailable() {
		return true;
	}

	public void showRewardedVideo(string placementName) {
		Debug.Log("[ironSource] rewarded video " + placementName);
		IronSourceEvents.raiseRewardedVideoAdRewarded(new IronSourcePlacement(placementName));
		IronSourceEvents.raiseRewardedVideoAdClosed();
	}
}

public static class IronSourceAdUnits {
	public static string REWARDED_VIDEO { get { return "rewardedvideo"; } }
	public static string INTERSTITIAL { get { return "interstitial"; } }
}

public class IronSourcePlacement {
	string placementName;

	public IronSourcePlacement(string placementName) {
		this.placementName = placementName;
	}

	public string getPlacementName() {
		return placementName;
	}
}

public static class IronSourceEvents {
	public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action onInterstitialAdReadyEvent;
	public static event Action onInterstitialAdClosedEvent;

	static IronSourceEvents() {
		UnityStandIn.Engine.OnReset += delegate {
			onRewardedVideoAdRewardedEvent = null;
			onRewardedVideoAdClosedEvent = null;
			onInterstitialAdReadyEvent = null;
			onInterstitialAdClosedEvent = null;
		};
	}

	internal static void raiseRewardedVideoAdRewarded(IronSourcePlacement placement) {
		if (onRewardedVideoAdRewardedEvent != null) onRewardedVideoAdRewardedEvent(placement);
	}

	internal static void raiseRewardedVideoAdClosed() {
		if (onRewardedVideoAdClosedEvent != null) onRewardedVideoAdClosedEvent();
	}

	internal static void raiseInterstitialAdReady() {
		if (onInterstitialAdReadyEvent != null) onInterstitialAdReadyEvent();
	}

	internal static void raiseInterstitialAdClosed() {
		if (onInterstitialAdClosedEvent != null) onInterstitialAdClosedEvent();
	}
}
