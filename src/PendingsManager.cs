using UnityEngine;

public class PendingsManager {
	private static PendingsManager m_instance;

	public static PendingsManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new PendingsManager();
			}
			return m_instance;
		}
	}

	public void AddPendingSession() {}
	public void AddPendingLevel(int levelIndex, int score, int stars, bool completed, JSONObject metrics) {}
	public void SendPendings(string what) {}
}
