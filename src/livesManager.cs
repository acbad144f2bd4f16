using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lives (at most 5): below 5, one comes back every LifeRegenerationMinutes, counted from a saved
/// time so it goes on across restarts. Immunity gives unlimited lives until a saved end time.
/// </summary>
public class livesManager {
	private static livesManager m_instance;

	public static livesManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new livesManager();
			}
			return m_instance;
		}
	}

	const int kMaxLives = 5;
	const string kLives = "lives";
	const string kRegenStart = "livesRegenStart";
	const string kImmuneEnd = "livesImmuneEnd";

	private int lives;
	// Start of the interval that is counting; meaningful only while lives < kMaxLives.
	private DateTime regenStart;
	private DateTime immuneEnd;
	private List<iLivesManagerListener> listeners = new List<iLivesManagerListener>();

	public livesManager() {
		lives = PlayerPrefs.GetInt(kLives, kMaxLives);
		regenStart = LoadTime(kRegenStart);
		immuneEnd = LoadTime(kImmuneEnd);
		CheckRegeneration();
	}

	static DateTime LoadTime(string key) { return new DateTime(long.Parse(PlayerPrefs.GetString(key, "0"))); }
	static void SaveTime(string key, DateTime t) { PlayerPrefs.SetString(key, t.Ticks.ToString()); }

	static TimeSpan Interval {
		get { return TimeSpan.FromMinutes(RemoteSettingsManager.Instance.GetInt("LifeRegenerationMinutes")); }
	}

	public int CurrentLives { get { return lives; } }
	public bool isImmune { get { return DateTime.Now < immuneEnd; } }

	public void DecreaseLives() {
		if (lives == kMaxLives) {
			regenStart = DateTime.Now;
			SaveTime(kRegenStart, regenStart);
		}
		SetLives(Math.Max(0, lives - 1));
	}

	public void AddLives(int n) {
		SetLives(Math.Min(kMaxLives, lives + n));
	}

	/// <summary>
	/// Adds the lives whose intervals have passed; the part of an interval left over keeps counting.
	/// </summary>
	public void CheckRegeneration() {
		if (lives >= kMaxLives) return;
		long due = (DateTime.Now - regenStart).Ticks / Interval.Ticks;
		if (due <= 0) return;
		regenStart = regenStart.AddTicks(due * Interval.Ticks);
		SaveTime(kRegenStart, regenStart);
		SetLives((int)Math.Min(kMaxLives, lives + due));
	}

	/// <summary>
	/// "m:ss" to the next life, or "" when lives are full.
	/// </summary>
	public string timeTillNextLive() {
		if (lives >= kMaxLives) return string.Empty;
		TimeSpan left = regenStart + Interval - DateTime.Now;
		return string.Format("{0}:{1:00}", (int)left.TotalMinutes, left.Seconds);
	}

	/// <summary>
	/// Unlimited lives for the given minutes more (added to any immunity still running).
	/// </summary>
	public void MakeImmune(int minutes) {
		DateTime from = isImmune ? immuneEnd : DateTime.Now;
		immuneEnd = from.AddMinutes(minutes);
		SaveTime(kImmuneEnd, immuneEnd);
		Notify();
	}

	/// <summary>
	/// Immunity left as "h:mm:ss" (or "m:ss" under an hour), "" when not immune.
	/// </summary>
	public string ImmuneMinutes() {
		if (!isImmune) return string.Empty;
		TimeSpan left = immuneEnd - DateTime.Now;
		if (left.TotalHours >= 1) {
			return string.Format("{0}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
		}
		return string.Format("{0}:{1:00}", left.Minutes, left.Seconds);
	}

	public void AddListener(iLivesManagerListener l) { listeners.Add(l); }
	public void RemoveListener(iLivesManagerListener l) { listeners.Remove(l); }

	void SetLives(int n) {
		lives = n;
		PlayerPrefs.SetInt(kLives, lives);
		Notify();
	}

	void Notify() {
		foreach (iLivesManagerListener l in listeners.ToArray()) {
			l.onLivesChanged(lives);
		}
	}
}
