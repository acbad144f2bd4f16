using UnityEngine;

/// <summary>
/// The achievements of Resources/achievements; each measures one UserManager counter. Progress,
/// accomplished and rewarded are saved.
/// </summary>
public class AchievementsManager {
	private static AchievementsManager m_instance;

	public static AchievementsManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new AchievementsManager();
			}
			return m_instance;
		}
	}

	private achievment[] achievments;
	private string[] counters;

	public AchievementsManager() {
		JSONObject data = new JSONObject(Resources.Load<TextAsset>("achievements").text)["achievments"];
		JSONObject saved = new JSONObject(PlayerPrefs.GetString("achievements", "{}"));
		achievments = new achievment[data.Count];
		counters = new string[data.Count];
		for (int i = 0; i < data.Count; i++) {
			JSONObject j = data[i];
			achievment a = new achievment();
			a.index = (int)j["index"].i;
			a.name = j["name"].str;
			a.desc = j["desc"].str;
			a.rtype = j["rtype"].str;
			a.icon = j["icon"].str;
			a.tot = (int)j["tot"].i;
			a.rnum = (int)j["rnum"].i;
			JSONObject s = saved[a.index.ToString()];
			if (s != null) {
				a.progress = (int)s["progress"].i;
				a.accomplished = s["accomplished"].b;
				a.rewarded = s["rewarded"].b;
			}
			achievments[i] = a;
			counters[i] = j["counter"].str;
		}
	}

	private void Save() {
		JSONObject j = new JSONObject(JSONObject.Type.OBJECT);
		foreach (achievment a in achievments) {
			JSONObject s = new JSONObject(JSONObject.Type.OBJECT);
			s.AddField("progress", a.progress);
			s.AddField("accomplished", a.accomplished);
			s.AddField("rewarded", a.rewarded);
			j.AddField(a.index.ToString(), s);
		}
		PlayerPrefs.SetString("achievements", j.ToString());
	}

	/// <summary>
	/// Progress follows the counters, capped at tot; it never goes back.
	/// </summary>
	private void Refresh() {
		for (int i = 0; i < achievments.Length; i++) {
			achievment a = achievments[i];
			int p = System.Math.Min(UserManager.Instance.Counter(counters[i]), a.tot);
			if (p > a.progress) {
				a.progress = p;
			}
			if (a.progress >= a.tot) {
				a.accomplished = true;
			}
		}
		Save();
	}

	/// <summary>
	/// The same objects every time, so the screen's rows see later changes.
	/// </summary>
	public achievment[] Achievments { get { return achievments; } }

	public void AchievmentRewarded(int index) {
		foreach (achievment a in achievments) {
			if (a.index == index) {
				a.rewarded = true;
			}
		}
		Save();
	}

	public void CheckSessionAchievment() {
		UserManager.Instance.IncreaseCounter("cntr_sessions", true);
		Refresh();
	}

	public void CheckLevelEndAchievments() {
		Refresh();
	}

	public void CheckPrecausiousAchievment() {
		Refresh();
	}

	public void CheckResourectedAchievment() {
		Refresh();
	}

	/// <summary>
	/// Called when a ten-day daily bonus streak is completed.
	/// </summary>
	public void CheckDevoutedAchievment() {
		UserManager.Instance.IncreaseCounter("cntr_devouted", true);
		Refresh();
	}
}
