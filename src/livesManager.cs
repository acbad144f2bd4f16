using UnityEngine;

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

	public int CurrentLives { get { return 5; } }
	public bool isImmune { get { return false; } }
	public void DecreaseLives() {}
	public void AddLives(int n) {}
	public void CheckRegeneration() {}
	public string timeTillNextLive() { return string.Empty; }
	public void MakeImmune(int minutes) {}
	public string ImmuneMinutes() { return string.Empty; }
	public void AddListener(iLivesManagerListener l) {}
	public void RemoveListener(iLivesManagerListener l) {}
}
