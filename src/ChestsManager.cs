using UnityEngine;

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

	public int[] ChestStarPoints { get { return new int[0]; } }
	public bool isOpened(int requiredStars) { return false; }
	public int OpenChest(int requiredStars) { return 0; }
}
