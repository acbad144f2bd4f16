using UnityEngine;

/// <summary>
/// "Rate the game" pacing: from the FirstSession-th session on, again LaterSessions sessions after
/// "later", never after rating or "no".
/// </summary>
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

	const int FirstSession = 3;
	const int LaterSessions = 3;

	int Sessions { get { return PlayerPrefs.GetInt("ratingSessions"); } }

	/// <summary>
	/// Once per session.
	/// </summary>
	public void Increase() {
		PlayerPrefs.SetInt("ratingSessions", Sessions + 1);
	}

	public bool ShouldShow() {
		return PlayerPrefs.GetInt("ratingNever") == 0 && Sessions >= PlayerPrefs.GetInt("ratingNext", FirstSession);
	}

	public void onLater() {
		PlayerPrefs.SetInt("ratingNext", Sessions + LaterSessions);
	}

	public void neverAgain() {
		PlayerPrefs.SetInt("ratingNever", 1);
	}
}
