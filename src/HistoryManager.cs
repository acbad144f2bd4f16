using System.Collections.Generic;
using UnityEngine;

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

	public JSONObject History { get { return new JSONObject(JSONObject.Type.ARRAY); } }
	public void Reset() {}
	public void AddNormalMove(List<crashHex> hexes) {}
	public void AddTntMove(crashHex h) {}
	public void AddColorizerMove(crashHex h, crashHex.crashHexColor c) {}
	public void AddDragonBombMove(crashHex h) {}
	public void AddDragonXMove(crashHex h) {}
	public void AddDragonGemMove(crashHex h) {}
	public void AddDragonLineMove(crashHex h) {}
	public void AddDragonPickMove(List<crashHex> hexes) {}
	public void StartPlayback(JSONObject history) {}
	public JSONObject GetNextMove() { return new JSONObject(JSONObject.Type.OBJECT); }
}
