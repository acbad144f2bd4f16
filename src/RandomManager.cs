using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board's random numbers. Every number drawn since Reset is recorded (GetState), and a
/// recorded state can be played back so the same board is built again.
/// </summary>
public class RandomManager {
	private static RandomManager m_instance;

	public static RandomManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new RandomManager();
			}
			return m_instance;
		}
	}

	private System.Random rnd = new System.Random();
	private List<int> recorded = new List<int>();
	private List<JSONObject> playback = new List<JSONObject>();
	private int playbackIndex;

	// Upper bound exclusive, like System.Random.Next.
	public int Range(int min, int max) {
		int v;
		if (playbackIndex < playback.Count) {
			v = (int)playback[playbackIndex++].i;
		} else {
			v = rnd.Next(min, max);
		}
		recorded.Add(v);
		return v;
	}

	public void Reset() {
		rnd = new System.Random();
		recorded.Clear();
		playback.Clear();
		playbackIndex = 0;
	}

	public JSONObject GetState() {
		JSONObject j = new JSONObject(JSONObject.Type.OBJECT);
		j.AddField("numbers", LevelMetrics.IntArray(recorded));
		return j;
	}

	// The numbers drawn from here on are the recorded ones, so the record starts again too.
	public void StartPlayback(JSONObject state) {
		Reset();
		playback = new List<JSONObject>(state.GetField("numbers").list);
	}
}
