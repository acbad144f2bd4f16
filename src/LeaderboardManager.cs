using System.Collections.Generic;
using UnityEngine;

public class LeaderboardManager {
	private static LeaderboardManager m_instance;

	public static LeaderboardManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new LeaderboardManager();
			}
			return m_instance;
		}
	}

	public Dictionary<string, string> leaderimages { get { return new Dictionary<string, string>(); } }
	public void Refetch() {}
	public void onLeaderImagesDownloaded() {}
}
