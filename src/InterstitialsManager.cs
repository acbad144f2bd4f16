using UnityEngine;

/// <summary>
/// Paces ironSource interstitials: one after at least MinLevels levels and MinMinutes minutes, unless
/// the ads were removed.
/// </summary>
public class InterstitialsManager {
	private static InterstitialsManager m_instance;

	public static InterstitialsManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new InterstitialsManager();
			}
			return m_instance;
		}
	}

	const int MinLevels = 3;
	const int MinMinutes = 2;

	mapSceneController caller;

	private InterstitialsManager() {
		IronSourceEvents.onInterstitialAdReadyEvent += delegate { isLoadingInterstitial = false; };
		IronSourceEvents.onInterstitialAdClosedEvent += onClosed;
	}

	public bool isLoadingInterstitial { get; set; }

	public int LevelsFromLastInterstitial {
		get { return PlayerPrefs.GetInt("levelsFromInterstitial"); }
		set { PlayerPrefs.SetInt("levelsFromInterstitial", value); }
	}

	public int MinutesFromLastInterstitial {
		get { return PlayerPrefs.GetInt("minutesFromInterstitial"); }
		set { PlayerPrefs.SetInt("minutesFromInterstitial", value); }
	}

	/// <summary>
	/// Shows an interstitial when one is due and ready, and calls caller.AfterInterstitial when it closes;
	/// false when none is shown (the caller goes on by itself).
	/// </summary>
	public bool TryToShowInterstitial(mapSceneController caller) {
		if (UserManager.Instance.Hasadsremoved || LevelsFromLastInterstitial < MinLevels
			|| MinutesFromLastInterstitial < MinMinutes || !IronSource.Agent.isInterstitialReady()) {
			return false;
		}
		this.caller = caller;
		LevelsFromLastInterstitial = 0;
		MinutesFromLastInterstitial = 0;
		IronSource.Agent.showInterstitial();
		return true;
	}

	void onClosed() {
		mapSceneController c = caller;
		caller = null;
		if (c != null) {
			c.AfterInterstitial();
		}
	}
}
