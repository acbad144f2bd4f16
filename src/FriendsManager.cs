using System.Collections.Generic;
using UnityEngine;

public class FriendsManager {
	private static FriendsManager m_instance;

	public static FriendsManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new FriendsManager();
			}
			return m_instance;
		}
	}

	public List<Friend> Friends { get { return new List<Friend>(); } }
	public Dictionary<int, List<Friend>> FriendsPerLevel { get { return new Dictionary<int, List<Friend>>(); } }
	public List<Friend> FriendsScoresAtLevel(int levelIndex, bool includeMe) { return new List<Friend>(); }
	public void onFriendsImagesDownloaded() {}
	public void AddListener(IFriendsManagerListener l) {}
	public void RemoveListener(IFriendsManagerListener l) {}
}
