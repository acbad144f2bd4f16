/*
 * Runs the level-complete screen. Start logs the level, updates counters and achievements, sizes
 * and presents the ropes panel, schedules the friends bar, fills score labels and starts the star
 * coroutine. The ropes offset depends on screen and panel height, gains 300 when Facebook is
 * logged in, and is capped at 440. ShowStars lights one star per second, each with its own sound
 * and explosion image. The buttons load the map scene or share the level number.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine.Analytics.Experimental;

public class levelCompleteController : MonoBehaviour {

	public GameController gameController;

	public Text lbl_level;
	public Text lbl_score;
	public Text lbl_scoretitle;
	public Text lbl_message;
	public Text lbl_bestscore;
	public Text lbl_share;
	public Text lbl_tweet;
	public Text lbl_next;


	public Image[] stars;
	public RawImage[] explosions;
	int nstars;

	public Sprite star_on;

	AudioSource[] sounds;

	// Use this for initialization
	void Start () {
		// Counts this finished level toward the next interstitial.
		InterstitialsManager.Instance.LevelsFromLastInterstitial += 1;

		AnalyticsEvent.LevelComplete(GameManager.Instance.CurrentLevelIndex + 1);
		FacebookAnalyticsManager.LogAchievedLevelEvent ((GameManager.Instance.CurrentLevelIndex + 1).ToString());

		AchievementsManager.Instance.CheckLevelEndAchievments ();
		UserManager.Instance.SaveCounters ();

		ropesController r = GetComponentInChildren<ropesController> ();

		NavigationItem item = GetComponent<NavigationItem> ();
		float ry = item.gameObject.GetComponent<RectTransform> ().rect.height * item.gameObject.GetComponent<RectTransform> ().localScale.y;
		float cy = r.GetComponent<RectTransform> ().sizeDelta.y;
		// With cy 1400 and ry 1600, 1000 + 200 = 1200 beats 800, giving deltaH 400; logged in it
		// becomes 700 and the cap cuts it to 440.
		if (1000 + (cy - 1000) / 2 > ry / 2) {
			r.deltaH = (int)(1000 + (cy - 1000) / 2 - ry / 2);
		} else {
			r.deltaH = 0;
		}

		if (FB.IsLoggedIn) {
			r.deltaH = r.deltaH + 300;
		}

		if (r.deltaH > 440) {
			r.deltaH = 440;
		}

		r.UpdateSizeAndPosition ();
		r.Present ();

		friendsBarController bar = GetComponentInChildren<friendsBarController> ();
		// Set before the delayed Present so the bar slides to 300 above the screen's bottom edge.
		bar.finalpos = -ry + 300;

		Invoke ("ShowFriendsBar", 0.5f);

		lbl_next.text = LocalizationManager.GetString ("next");
		lbl_share.text = LocalizationManager.GetString ("share");
		lbl_tweet.text = LocalizationManager.GetString ("tweet");
		lbl_scoretitle.text = LocalizationManager.GetString ("score");

		int lscore = GameManager.Instance.levelMetrics.CurrentScore;
		lbl_level.text = LocalizationManager.GetString ("level") + " " + (GameManager.Instance.CurrentLevelIndex + 1).ToString ();
		lbl_score.text = lscore.ToString();

		lbl_message.text = ScoreManager.Instance.CheckScore (lscore, GameManager.Instance.CurrentLevelIndex, GameManager.Instance.levelMetrics);

		int bestScore = ScoreManager.Instance.ScoreForLevel (GameManager.Instance.CurrentLevelIndex);
		string yourBest = LocalizationManager.GetString ("yourbest");
		// The best score number appears only when strictly higher than this run's score.
		if (bestScore > lscore) {
			lbl_bestscore.text = yourBest + "\n" + bestScore.ToString ();
		} else {
			lbl_bestscore.text = yourBest;
		}

		nstars = ScoreManager.Instance.StarsForScore (lscore, GameManager.Instance.levelMetrics);
		
		// ShowStars plays sounds[i] for each star, so there must be at least nstars AudioSources.
		sounds = gameObject.GetComponents<AudioSource>();

		StartCoroutine ("ShowStars");
	}

	void ShowFriendsBar() {
		friendsBarController bar = GetComponentInChildren<friendsBarController> ();
		bar.Present ();
	}

	/// <summary>
	/// Waits one second, then each second lights star i, enables only explosion i of the three and
	/// plays sound i; nstars must not exceed the stars array.
	/// </summary>
	IEnumerator ShowStars() {
		yield return new WaitForSeconds (1);
		for (int i = 0; i < nstars; i++) {
			for (int j = 0; j < 3; j++) {
				if (i == j) {
					explosions [j].GetComponent<RawImage>().enabled = true;
				} else {
					explosions [j].GetComponent<RawImage>().enabled = false;
				}
			}
			sounds [i].volume = PlayerPrefs.GetFloat ("effectsVol", 0.5f);
			sounds [i].Play ();

			stars [i].sprite = star_on;
			gameController.explosionsPS.Play ();
			yield return new WaitForSeconds (1);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void onNext() {
		SoundEffectsManager.Instance.PlayEffect((AudioClip)Resources.Load ("sounds/tap"));
		// Set before the scene load so the map scene can tell it came from a game.
		GameManager.Instance.mapFromGame = true;
		SceneManager.LoadScene ("mapScene");
	}

	public void onFbShare() {
		SoundEffectsManager.Instance.PlayEffect((AudioClip)Resources.Load ("sounds/tap"));

		AnalyticsEvent.SocialShare (ShareType.Achievement, SocialNetwork.Facebook, UserManager.Instance.UserId);
		// The level number, not the index, is appended to the link: index 4 adds "5".
		FB.ShareLink(new System.Uri(RemoteSettingsManager.Instance.GetString("ScoreAppLinkUrl") + (GameManager.Instance.CurrentLevelIndex + 1).ToString()),
			string.Empty,
			string.Empty);
	}

	public void onTweet() {
		SoundEffectsManager.Instance.PlayEffect((AudioClip)Resources.Load ("sounds/tap"));

		AnalyticsEvent.SocialShare (ShareType.Achievement, SocialNetwork.Twitter, UserManager.Instance.UserId);
		UserManager.Instance.SendScreenshotTweet ("I've just finished Level " + (GameManager.Instance.CurrentLevelIndex + 1).ToString ());
	}
}
