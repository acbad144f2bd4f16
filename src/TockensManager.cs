using UnityEngine;
using Assets.Code.BackendManagers;

/// <summary>
/// Wheel-of-fortune tokens, saved on every change.
/// </summary>
public class TockensManager {
	private static TockensManager m_instance;

	public static TockensManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new TockensManager();
			}
			return m_instance;
		}
	}

	const string kTockens = "tockens";

	public int CurrentTockens { get { return PlayerPrefs.GetInt(kTockens, 0); } }

	public void AddTockens(int n) {
		PlayerPrefs.SetInt(kTockens, CurrentTockens + n);
	}

	/// <summary>
	/// A token can be earned by watching a rewarded video, when one is available.
	/// </summary>
	public bool CanGetRewardedToken() { return RewardedVideoManager.Instance.IsAvailable(); }
}
