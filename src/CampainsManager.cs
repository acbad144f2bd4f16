using System;
using UnityEngine;
using Assets.Code.BackendManagers;

/// <summary>
/// The main menu's special campaign (the double-coins rewarded video offer): at most once a day, when a
/// video can be shown.
/// </summary>
public class CampainsManager {
	public interface ICampainsManagerListener {
		void CampaignisReadyToShow();
	}
	private static CampainsManager m_instance;

	public static CampainsManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new CampainsManager();
			}
			return m_instance;
		}
	}

	const int HoursBetween = 24;

	private CampainsManager() {
		IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += onVideoAvailabilityChanged;
	}

	/// <summary>
	/// The menu: told when a campaign turns due while it is open.
	/// </summary>
	public ICampainsManagerListener Listener { get; set; }

	void onVideoAvailabilityChanged(bool available) {
		if (available && Listener != null && shouldShowCampaign()) {
			Listener.CampaignisReadyToShow();
		}
	}

	/// <summary>
	/// True when a campaign is due and a video is available; a true answer counts as shown.
	/// </summary>
	public bool shouldShowCampaign() {
		DateTime last = new DateTime(long.Parse(PlayerPrefs.GetString("campaignShown", "0")));
		if (DateTime.Now - last < TimeSpan.FromHours(HoursBetween) || !RewardedVideoManager.Instance.IsAvailable()) {
			return false;
		}
		PlayerPrefs.SetString("campaignShown", DateTime.Now.Ticks.ToString());
		return true;
	}
}
