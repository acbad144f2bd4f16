using UnityEngine;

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

	public bool isLoadingInterstitial { get; set; }
	public int LevelsFromLastInterstitial { get; set; }
	public int MinutesFromLastInterstitial { get; set; }
	public bool TryToShowInterstitial(mapSceneController caller) { return false; }
}
