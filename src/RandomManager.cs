using UnityEngine;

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
	public int Range(int min, int max) { return rnd.Next(min, max); }
	public void Reset() {}
	public JSONObject GetState() { return new JSONObject(JSONObject.Type.OBJECT); }
	public void StartPlayback(JSONObject state) {}
}
