using UnityEngine;

public class ScoreManager {
	private static ScoreManager m_instance;

	public static ScoreManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new ScoreManager();
			}
			return m_instance;
		}
	}

	public int HighestCompletedLevelIndex { get { return -1; } }
	public string CheckScore(int score, int levelIndex, LevelMetrics metrics) { return string.Empty; }
	public bool isLevelUnlocked(int levelIndex) { return levelIndex == 0; }
	public int ScoreForLevel(int levelIndex) { return 0; }
	public int StarsForLevel(int levelIndex) { return 0; }
	public int StarsForScore(int score, LevelMetrics metrics) { return 0; }
	public int TotalStars() { return 0; }
}
