// Stand-in for the ironSource ads SDK: a rewarded video is available (unless a test says otherwise) and plays at once;
// interstitials load at once and close on the next frame.
using System;
using UnityEngine;

public class IronSource {
	static IronSource agent = new IronSource();
	bool interstitialReady;
	int interstitialClosesAt;
	bool videoAvailable = true;

	static IronSource() {
		UnityStandIn.Engine.OnReset += delegate { agent.interstitialReady = false; agent.interstitialClosesAt = 0; agent.videoAvailable = true; };
	}

	public static IronSource Agent {
		get { return agent; }
	}

	/// <summary>
	/// Only logs; the real SDK starts its ad networks here and begins loading rewarded videos.
	/// </summary>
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
		// Showing with no loaded interstitial just returns here, where the real SDK raises a
		// show-failed event.
		if (!interstitialReady) {
			return;
		}
		Debug.Log("[ironSource] interstitial");
		interstitialReady = false;
		// The ad closes on a later frame, as an ads SDK's does.
		interstitialClosesAt = UnityStandIn.Engine.FrameCount + 1;
		UnityStandIn.Engine.AddUpdater(CloseInterstitial);
	}

	void CloseInterstitial() {
		if (interstitialClosesAt > 0 && UnityStandIn.Engine.FrameCount >= interstitialClosesAt) {
			interstitialClosesAt = 0;
			IronSourceEvents.raiseInterstitialAdClosed();
		}
	}

	public bool isRewardedVideoAvailable() {
		return videoAvailable;
	}

	// Whether the ad network has a video to show: yes, unless a test says otherwise. A change is reported
	// as the SDK reports it.
	public void SetRewardedVideoAvailable(bool available) {
		if (available != videoAvailable) {
			videoAvailable = available;
			IronSourceEvents.raiseRewardedVideoAvailabilityChanged(available);
		}
	}

	/// <summary>
	/// Plays even after SetRewardedVideoAvailable(false) and raises rewarded, then closed, before
	/// returning; the real SDK shows the ad asynchronously and reports a failed show when no video
	/// is available.
	/// </summary>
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
	public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
	public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action onInterstitialAdReadyEvent;
	public static event Action onInterstitialAdClosedEvent;

	static IronSourceEvents() {
		UnityStandIn.Engine.OnReset += delegate {
			onRewardedVideoAvailabilityChangedEvent = null;
			onRewardedVideoAdRewardedEvent = null;
			onRewardedVideoAdClosedEvent = null;
			onInterstitialAdReadyEvent = null;
			onInterstitialAdClosedEvent = null;
		};
	}

	internal static void raiseRewardedVideoAvailabilityChanged(bool available) {
		if (onRewardedVideoAvailabilityChangedEvent != null) onRewardedVideoAvailabilityChangedEvent(available);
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
