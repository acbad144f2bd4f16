/*
 * Records the moves of a level as JSON objects in one array, and replays a given history through a
 * separate queue. Moves on one piece store its key under "hex", and moves on several pieces store
 * an array of keys under "hexes"; each move's kind goes under "type". StartPlayback fills the
 * queue, and GetNextMove takes from its front; Reset empties both the record and the queue.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The moves of the current level, as the JSON objects GameController.onAskHistory replays.
/// </summary>
public class HistoryManager {
	private static HistoryManager m_instance;

	public static HistoryManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new HistoryManager();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// The recording and the playback queue are independent, so replaying does not add to or change
	/// the record.
	/// </summary>
	private JSONObject history = new JSONObject(JSONObject.Type.ARRAY);
	private List<JSONObject> playback = new List<JSONObject>();

	public JSONObject History { get { return history; } }

	public void Reset() {
		history = new JSONObject(JSONObject.Type.ARRAY);
		playback.Clear();
	}

	public void AddNormalMove(List<crashHex> hexes) { AddMove("n", hexes); }
	public void AddTntMove(crashHex h) { AddMove("tnt", h); }

	public void AddColorizerMove(crashHex h, crashHex.crashHexColor c) {
		// The color field is added to the object that is already in the history, so the recorded
		// move carries it.
		AddMove("colorizer", h).AddField("color", (int)c);
	}

	/// <summary>
	/// The dragon power moves are tagged "dp0" to "dp4" by power; only the "dp4" move takes several
	/// pieces.
	/// </summary>
	public void AddDragonBombMove(crashHex h) { AddMove("dp0", h); }
	public void AddDragonXMove(crashHex h) { AddMove("dp1", h); }
	public void AddDragonGemMove(crashHex h) { AddMove("dp2", h); }
	public void AddDragonLineMove(crashHex h) { AddMove("dp3", h); }
	public void AddDragonPickMove(List<crashHex> hexes) { AddMove("dp4", hexes); }

	public void StartPlayback(JSONObject history) {
		// The list is copied, so consuming moves leaves the given history as it was.
		playback = new List<JSONObject>(history.list);
	}

	// An empty object when nothing is left to replay.
	public JSONObject GetNextMove() {
		// The empty object has no "type", which tells the replay that nothing is left.
		if (playback.Count == 0) {
			return new JSONObject(JSONObject.Type.OBJECT);
		}
		JSONObject j = playback[0];
		playback.RemoveAt(0);
		return j;
	}

	private JSONObject AddMove(string type, crashHex h) {
		JSONObject j = new JSONObject(JSONObject.Type.OBJECT);
		j.AddField("type", type);
		j.AddField("hex", h.Key());
		history.Add(j);
		return j;
	}

	private void AddMove(string type, List<crashHex> hexes) {
		JSONObject keys = new JSONObject(JSONObject.Type.ARRAY);
		foreach (crashHex h in hexes) {
			keys.Add(h.Key());
		}
		JSONObject j = new JSONObject(JSONObject.Type.OBJECT);
		j.AddField("type", type);
		j.AddField("hexes", keys);
		history.Add(j);
	}
}
