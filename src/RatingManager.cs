using UnityEngine;

public class RatingManager {
	private static RatingManager m_instance;

	public static RatingManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new RatingManager();
			}
			return m_instance;
		}
	}

	public void Increase() {}
	public bool ShouldShow() { return false; }
	public void onLater() {}
	public void neverAgain() {}
}
