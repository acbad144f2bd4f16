/*
 * Keeps the local player's data, mostly in PlayerPrefs. Each new instance creates and stores an id
 * on the first run, raises the session count and loads the achievement counters. It also sets up a
 * placeholder Friend that login and logout rewrite in place. FBLogin leads to onLogin, which
 * grants the one-time reward, asks for the profile (onMe fills the Friend) and the friends, then
 * notifies listeners. Logout goes through the REST interface, and onFBLogedOut resets the Friend.
 * Counters change in memory and reach PlayerPrefs only through SaveCounters. Tweets open the tweet
 * web intent in the browser.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using Assets.Code.BackendManagers;

/// <summary>
/// The local player: id, session count, Facebook login, counters for the achievements, purchase
/// flags and tweets (through the tweet web intent).
/// </summary>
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

	private string userId;
	private int nSessions;
	private Friend myself;
	private Dictionary<string, int> counters = new Dictionary<string, int>();
	private List<IUserLogedInStateChangedListener> listeners = new List<IUserLogedInStateChangedListener>();

	/// <summary>
	/// Made once per session, so the session count goes up here.
	/// </summary>
	public UserManager() {
		// An empty stored id means the first run; the "N" format gives 32 hex digits without
		// hyphens.
		userId = PlayerPrefs.GetString("userId", string.Empty);
		if (userId.Length == 0) {
			userId = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString("userId", userId);
		}
		// The stored count plus one: a first run stores 1, and a stored 4 becomes 5.
		nSessions = PlayerPrefs.GetInt("nSessions", 0) + 1;
		PlayerPrefs.SetInt("nSessions", nSessions);

		JSONObject saved = new JSONObject(PlayerPrefs.GetString("counters", "{}"));
		// Loading is skipped when the saved value has no keys.
		if (saved.keys != null) {
			for (int i = 0; i < saved.keys.Count; i++) {
				counters[saved.keys[i]] = (int)saved.list[i].i;
			}
		}
		// Made once; afterwards only its fields are rewritten, which keeps the reference that
		// callers compare.
		myself = new Friend();
		SetLocalPlayer();
	}

	private void SetLocalPlayer() {
		myself.id = userId;
		myself.name = "Player";
		myself.firstname = "Player";
		myself.picture = null;
	}

	public string UserId { get { return userId; } }

	/// <summary>
	/// Always the same object (callers compare by reference); its scores are the best score per
	/// level played, refreshed on every read.
	/// </summary>
	public Friend Myself {
		get {
			// Rebuilt from ScoreManager on each read. Levels 0 to the highest completed one are
			// included only when their best score is positive, and maxlevel ends at the last of
			// these, or -1 if there is none. For example, bests of 120, 0 and 300 give scores for
			// levels 0 and 2 and a maxlevel of 2.
			myself.scores.Clear();
			myself.maxlevel = -1;
			ScoreManager sm = ScoreManager.Instance;
			for (int i = 0; i <= sm.HighestCompletedLevelIndex; i++) {
				int score = sm.ScoreForLevel(i);
				if (score > 0) {
					FriendScore fs = new FriendScore();
					fs.level = i;
					fs.score = score;
					fs.stars = sm.StarsForLevel(i);
					myself.scores[i] = fs;
					myself.maxlevel = i;
				}
			}
			return myself;
		}
	}

	public int NSesions { get { return nSessions; } }
	public bool unlockedMode { get { return PlayerPrefs.GetInt("unlockedMode", 0) == 1; } }

	public bool HasMadePurchases {
		get { return PlayerPrefs.GetInt("hasMadePurchases", 0) == 1; }
		set { PlayerPrefs.SetInt("hasMadePurchases", value ? 1 : 0); }
	}

	public bool Hasadsremoved {
		get { return PlayerPrefs.GetInt("hasAdsRemoved", 0) == 1; }
		set { PlayerPrefs.SetInt("hasAdsRemoved", value ? 1 : 0); }
	}

	public bool HasReceivedSonyGift {
		get { return PlayerPrefs.GetInt("hasReceivedSonyGift", 0) == 1; }
		set { PlayerPrefs.SetInt("hasReceivedSonyGift", value ? 1 : 0); }
	}

	public void AddListener(IUserLogedInStateChangedListener l) {
		listeners.Add(l);
	}

	public void RemoveListener(IUserLogedInStateChangedListener l) {
		listeners.Remove(l);
	}

	private void NotifyListeners() {
		// Iterates over a copy, so a listener can add or remove listeners while it is being
		// notified.
		foreach (IUserLogedInStateChangedListener l in new List<IUserLogedInStateChangedListener>(listeners)) {
			l.onLogedInStateChanged();
		}
	}

	public void FBLogin() {
		FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, onLogin);
	}

	private void onLogin(ILoginResult result) {
		// Failure is judged by FB.IsLoggedIn, not by the result; a failed or cancelled login
		// changes nothing.
		if (!FB.IsLoggedIn) {
			Debug.Log("Facebook login failed: " + result.Error);
			return;
		}
		// The login reward is given once ever, not once per login.
		if (PlayerPrefs.GetInt("loginRewarded", 0) == 0) {
			PlayerPrefs.SetInt("loginRewarded", 1);
			CoinsManager.Instance.AddCoins(RemoteSettingsManager.Instance.GetInt("LoginRewardCoins"));
		}
		// Listeners are notified right away, before onMe has replaced the placeholder name and
		// picture.
		FB.API("/me?fields=id,name,first_name,picture", HttpMethod.GET, onMe);
		FriendsManager.Instance.LoadFriends();
		NotifyListeners();
	}

	private void onMe(IGraphResult result) {
		// On error, the placeholder or the previous profile stays.
		if (result.Error != null) {
			return;
		}
		Friend me = new Friend(result.ResultDictionary);
		myself.id = me.id;
		myself.name = me.name;
		myself.firstname = me.firstname;
		myself.picture = me.picture;
	}

	public void FBLogOut() {
		// Listeners hear of the logout only when onFBLogedOut is called.
		RestInterface.Instance.RestFbLogout();
	}

	public void onFBLogedOut() {
		SetLocalPlayer();
		NotifyListeners();
	}

	public int Counter(string key) {
		int n;
		return counters.TryGetValue(key, out n) ? n : 0;
	}

	public void IncreaseCounter(string counter, bool save) {
		// A missing counter counts as 0, so its first increase gives 1; with save false, the
		// change stays in memory until SaveCounters runs.
		counters[counter] = Counter(counter) + 1;
		if (save) {
			SaveCounters();
		}
	}

	public void SaveCounters() {
		JSONObject j = new JSONObject(JSONObject.Type.OBJECT);
		foreach (KeyValuePair<string, int> p in counters) {
			j.AddField(p.Key, p.Value);
		}
		PlayerPrefs.SetString("counters", j.ToString());
	}

	/// <summary>
	/// The web intent carries text and a link only, so an image is logged and left out.
	/// </summary>
	public void SendTweet(string text, Texture2D image) {
		if (image != null) {
			Debug.Log("Tweet image " + image.width + "x" + image.height + " not attached");
		}
		OpenTweet(text, null);
	}

	public void SendFullTweet(string text, byte[] image, string url) {
		if (image != null) {
			Debug.Log("Tweet image of " + image.Length + " bytes not attached");
		}
		OpenTweet(text, url);
	}

	public void SendScreenshotTweet(string text) {
		OpenTweet(text, null);
	}

	private void OpenTweet(string text, string url) {
		// Escaping keeps spaces, & and # in the text or link from breaking the query string.
		string intent = "https://twitter.com/intent/tweet?text=" + Uri.EscapeDataString(text);
		if (!string.IsNullOrEmpty(url)) {
			intent += "&url=" + Uri.EscapeDataString(url);
		}
		Application.OpenURL(intent);
	}
}
