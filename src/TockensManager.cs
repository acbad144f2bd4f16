using UnityEngine;

public class TockensManager {
	private static TockensManager m_instance;

	public static TockensManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new TockensManager();
			}
			return m_instance;
		}
	}

	public int CurrentTockens { get { return 0; } }
	public void AddTockens(int n) {}
	public bool CanGetRewardedToken() { return false; }
}
