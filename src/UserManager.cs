using UnityEngine;

public class UserManager {
	private static UserManager m_instance;

	public static UserManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new UserManager();
			}
			return m_instance;
		}
	}

	public string UserId { get { return string.Empty; } }
	public Friend Myself { get { return null; } }
	public int NSesions { get { return 0; } }
	public bool unlockedMode { get { return false; } }
	public bool HasMadePurchases { get; set; }
	public bool Hasadsremoved { get; set; }
	public bool HasReceivedSonyGift { get; set; }
	public void AddListener(IUserLogedInStateChangedListener l) {}
	public void RemoveListener(IUserLogedInStateChangedListener l) {}
	public void FBLogin() {}
	public void FBLogOut() {}
	public void onFBLogedOut() {}
	public void IncreaseCounter(string counter, bool save) {}
	public void SaveCounters() {}
	public void SendTweet(string text, Texture2D image) {}
	public void SendFullTweet(string text, byte[] image, string url) {}
	public void SendScreenshotTweet(string text) {}
}
