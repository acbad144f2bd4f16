using System;
using UnityEngine;

/// <summary>
/// Star chests on the map: one per entry of the settings' ChestStarPoints, opened once.
/// </summary>
public class ChestsManager {
	private static ChestsManager m_instance;

	public static ChestsManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new ChestsManager();
			}
			return m_instance;
		}
	}

	const string kChest = "chestOpened";

	public int[] ChestStarPoints { get { return RemoteSettingsManager.Instance.GetInts("ChestStarPoints"); } }

	public bool isOpened(int requiredStars) { return PlayerPrefs.GetInt(kChest + requiredStars, 0) == 1; }

	/// <summary>
	/// Marks the chest opened and returns its gift index 0..5 (the chest's position, modulo 6).
	/// </summary>
	public int OpenChest(int requiredStars) {
		PlayerPrefs.SetInt(kChest + requiredStars, 1);
		FacebookAnalyticsManager.LogChestOpenedEvent(requiredStars);
		return Array.IndexOf(ChestStarPoints, requiredStars) % 6;
	}
}
