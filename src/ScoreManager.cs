using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Best score and stars of every completed level, kept in PlayerPrefs "scores" as a JSON object
/// keyed by level index (LevelRecord JSON).
/// </summary>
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

	private const string kScores = "scores";
	private Dictionary<int, LevelRecord> records = new Dictionary<int, LevelRecord>();

	private ScoreManager() {
		JSONObject j = new JSONObject(PlayerPrefs.GetString(kScores, "{}"));
		for (int i = 0; i < j.keys.Count; i++) {
			records[int.Parse(j.keys[i])] = new LevelRecord(j.list[i]);
		}
	}

	// -1 when no level is completed.
	public int HighestCompletedLevelIndex {
		get {
			int h = -1;
			foreach (int k in records.Keys) {
				if (k > h) {
					h = k;
				}
			}
			return h;
		}
	}

	// Records a completed level, queues it for the server and returns the level-complete message.
	public string CheckScore(int score, int levelIndex, LevelMetrics metrics) {
		int stars = StarsForScore(score, metrics);
		LevelRecord r;
		bool newBest = records.TryGetValue(levelIndex, out r) && score > r.mybest;
		if (r == null) {
			r = new LevelRecord();
			records[levelIndex] = r;
		}
		r.mybest = System.Math.Max(r.mybest, score);
		r.mystars = System.Math.Max(r.mystars, stars);
		Save();
		PendingsManager.Instance.AddPendingLevel(levelIndex, score, stars, true, metrics.toJSON());
		PendingsManager.Instance.SendPendings(string.Empty);
		return LocalizationManager.GetString(newBest ? "newbestscore" : "welldone");
	}

	public bool isLevelUnlocked(int levelIndex) {
		return levelIndex == 0 || records.ContainsKey(levelIndex - 1);
	}

	public int ScoreForLevel(int levelIndex) {
		LevelRecord r;
		return records.TryGetValue(levelIndex, out r) ? r.mybest : 0;
	}

	public int StarsForLevel(int levelIndex) {
		LevelRecord r;
		return records.TryGetValue(levelIndex, out r) ? r.mystars : 0;
	}

	// Thresholds of the current level; a completed level has at least one star.
	public int StarsForScore(int score, LevelMetrics metrics) {
		int[] thresholds = GameManager.Instance.CurrentLevelInfo.stars;
		int stars = 0;
		foreach (int t in thresholds) {
			if (score >= t) {
				stars++;
			}
		}
		return System.Math.Max(stars, 1);
	}

	public int TotalStars() {
		int total = 0;
		foreach (LevelRecord r in records.Values) {
			total += r.mystars;
		}
		return total;
	}

	private void Save() {
		JSONObject j = new JSONObject(JSONObject.Type.OBJECT);
		foreach (KeyValuePair<int, LevelRecord> kv in records) {
			j.AddField(kv.Key.ToString(), kv.Value.toJSON());
		}
		PlayerPrefs.SetString(kScores, j.ToString());
	}
}
