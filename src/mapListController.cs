/*
 * Builds the scrolling level map and reacts to events on it. Start instantiates nSegments
 * segments, collects their level buttons and computes each button's position in content space,
 * updates chests with the star total, scrolls to the level to show, places the dragon marker,
 * assigns friend photos and sets world lock images. MoveDragon, called later with the scene
 * controller, animates the dragon forward after a level is completed and schedules the daily bonus
 * check. FriendsManager and particle-system callbacks refresh photos and hide explosion images.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class mapListController : MonoBehaviour , ParticleSystemFinishedInformer.ParticleSystemFinishedListener , IFriendsManagerListener
{
	public GameObject mapItemPrefab;
	public GameObject ContentPanel;

	public GameObject chestPrefab;

	public int nSegments;
	/// <summary>
	/// buttonPositions has nLevels entries indexed by levelIndex-1, so it has to cover every
	/// button's levelIndex.
	/// </summary>
	public int nLevels;

	public Canvas popupCanvas;

	public GameObject dragon;

	public RawImage explosions;
	public ParticleSystem explosion1;
	public ParticleSystem explosion2;

	public ParticleSystem louketoExplosion;
	public RawImage louketoExplosionImage;

	private List<mapButtonController> buttons;

	private List<Vector2> buttonPositions;

	private AudioClip unlockWorldClip;
	private locksToggler[] locksList;

	/// <summary>
	/// Highest completed 0-based level; the dragon marks the level after it.
	/// </summary>
	private int last;
	private int levelToShow;

	private bool shouldmovedragon = false;

	// Use this for initialization
	void Start ()
	{

		unlockWorldClip = Resources.Load<AudioClip> ("sounds/ColorBuddies/UnlockWorld");

		FriendsManager.Instance.AddListener (this);
		int totalstars = ScoreManager.Instance.TotalStars ();
		world[] worlds = WorldsManager.Instance.Worlds;

		buttonPositions = new List<Vector2> ();
		for (int i = 0; i < nLevels; i++) {
			buttonPositions.Add (Vector2.zero);
		}


		buttons = new List<mapButtonController> ();
		for (int i = 0; i < nSegments; i++) {
			GameObject itemDTO = Instantiate (mapItemPrefab);
			mapItemController itemCTRL = itemDTO.GetComponent<mapItemController> ();
			itemCTRL.listController = this;
			// Segments get indices in reverse creation order: with 3 segments the children get
			// Index 3, 2, 1.
			itemCTRL.Index = nSegments - i;
			itemDTO.transform.SetParent (ContentPanel.transform, false);
			itemDTO.transform.localScale = Vector3.one;

			mapButtonController[] btns = itemDTO.GetComponentsInChildren<mapButtonController> ();
			foreach (mapButtonController btn in btns) {
				buttons.Add (btn);

				int index = btn.levelIndex - 1;
				RectTransform rTrans = btn.gameObject.GetComponent<RectTransform>();
				// Each segment is 2048 units tall; a button at y=100 in segment Index 2 gets
				// 2048*1 + 1024 + 100 + 306 = 3478.
				buttonPositions [index] = new Vector2 (rTrans.anchoredPosition.x, (2048*(itemCTRL.Index-1))+1024 + rTrans.anchoredPosition.y + 306.0f);
			}

			chestController[] chs = itemDTO.GetComponentsInChildren<chestController> ();
			foreach (chestController ch in chs) {
				ch.SetTotalStars (totalstars);
			}

		}

		if (GameManager.Instance.mapFromGame) {
			levelToShow = GameManager.Instance.CurrentLevelIndex;

		} else {
			levelToShow = ScoreManager.Instance.HighestCompletedLevelIndex;
		}

		// -1 means no level completed yet, so the first level is shown.
		if (levelToShow == -1) {
			levelToShow = 0;
		}

		RectTransform cpRect = ContentPanel.transform.parent.gameObject.GetComponent<RectTransform> ();
	
		cpRect.sizeDelta = new Vector2 (cpRect.sizeDelta.x, nSegments * 2048);
		// Offsets the content by half its height minus the target's y; with 3 segments and y=3478
		// that gives 3072 - 3478 = -406.
		cpRect.anchoredPosition = new Vector2 (0.0f, (nSegments * 2048) / 2 - buttonPositions [levelToShow].y);

		last = ScoreManager.Instance.HighestCompletedLevelIndex;

		if (!GameManager.Instance.mapFromGame) {


			// Coming from elsewhere, the dragon sits on the next level to play, or on the final
			// level once it is completed.
			if (last < buttonPositions.Count - 1) {
				dragon.GetComponent<RectTransform> ().anchoredPosition = buttonPositions [last+1];
			} else {
				dragon.GetComponent<RectTransform> ().anchoredPosition = buttonPositions [last];
			}
		} else {
			// Back from the just-completed level: the dragon starts on it and MoveDragon animates
			// it forward; otherwise it goes straight to the next level.
			if (levelToShow == last) {
				
				dragon.GetComponent<RectTransform> ().anchoredPosition = buttonPositions [last];
				shouldmovedragon = true;
			} else {
				shouldmovedragon = false;
				if (last < buttonPositions.Count - 1) {
					dragon.GetComponent<RectTransform> ().anchoredPosition = buttonPositions [last+1];
				}
			}
		}


		// The explosion image and dragon become last siblings so they draw above the segments; the
		// explosion stays at zero scale until openChestExplosion.
		explosions.transform.SetAsLastSibling ();
		explosions.GetComponent<RectTransform> ().localScale = Vector3.zero;
		explosion1.GetComponent<ParticleSystemFinishedInformer> ().AddListener (this);

		dragon.transform.SetAsLastSibling ();
		ShowFriendsImages ();

		// A pending level request runs once and is reset to -1.
		if (GameManager.Instance.levelToGoWhenEnteringMap != -1) {
			onLevelSelect (GameManager.Instance.levelToGoWhenEnteringMap);
			GameManager.Instance.levelToGoWhenEnteringMap = -1;
		}

		locksList = GetComponentsInChildren<locksToggler> ();
		foreach (locksToggler tgl in locksList) {
			tgl.Check ();

			// After completing a level of the current world, that world's toggles are set to the
			// locked look so MoveDragon can play the unlock.
			if (last == levelToShow && tgl.worldIndex == WorldsManager.Instance.currentWorldIndex && GameManager.Instance.mapFromGame) {
				if (tgl.worldIndex == WorldsManager.Instance.currentWorldIndex) {
					tgl.MakeLocked ();
				}
			}
		}
	}

	public void MoveDragon(mapSceneController msc)
	{
		// Wait before the dragon moves: 0.1 s normally, 1 s when a world unlock plays first; the
		// daily bonus check waits 2.2 s more, past the 2 s dragon tween.
		float delta = 0.1f;
		if (GameManager.Instance.mapFromGame && shouldmovedragon) {
			// Unlock only when the completed level is the current world's last level and not one
			// of the final two levels.
			if (last == levelToShow && last < buttonPositions.Count - 2 && WorldsManager.Instance.CurrentWorld.lastLevel == last) {
				delta = 1.0f;
				foreach (locksToggler tgl in locksList) {
					if (tgl.worldIndex == WorldsManager.Instance.currentWorldIndex) {
						// Only the locked image gets the burst and sound; every toggle of the
						// world then switches to unlocked.
						if (!tgl.isUnlockedImage) {
							louketoExplosionImage.transform.localScale = new Vector3 (1.5f, 1.5f, 1.0f);
							louketoExplosionImage.transform.position = tgl.gameObject.transform.position;
							louketoExplosion.Play ();
							SoundEffectsManager.Instance.PlayEffect (unlockWorldClip);
						}
						tgl.MakeUnlocked ();
					}
				}
			}
			Invoke ("DoMoveDragon", delta);
			msc.Invoke ("CheckDailyBonus", delta+2.2f);
		} else {
			// Without a dragon animation the daily bonus is checked at once.
			msc.CheckDailyBonus ();
		}
	}

	void DoMoveDragon()
	{
		// Tweens over 2 s to the next level, or to the final level when no next one exists.
		dragon.GetComponent<RectTransform> ().DOAnchorPos (buttonPositions [last < buttonPositions.Count - 1 ? last+1 : last],2.0f, false);
	}

	private void ShowFriendsImages()
	{
		// Lists are keyed by 0-based level; the last friend in a list is shown, and the player's
		// own picture replaces it on their highest completed level.
		Dictionary<int, List<Friend>> level2fDict = FriendsManager.Instance.FriendsPerLevel;
		foreach (mapButtonController btn in buttons) {
			int index = btn.levelIndex - 1;
			if (level2fDict.ContainsKey (index)) {
				List<Friend> flist = level2fDict [index];
				btn.Thefriend = flist [flist.Count - 1];
			}

			if (index == ScoreManager.Instance.HighestCompletedLevelIndex) {
				btn.Thefriend = UserManager.Instance.Myself;
				Debug.Log (index);
			}
		}
	}

	public void OnDestroy()
	{
		FriendsManager.Instance.RemoveListener (this);
		if (explosion1 != null) {
			explosion1.GetComponent<ParticleSystemFinishedInformer>().RemoveListener (this);
		}
	}

	private void InitializeChests()
	{
		int total = ScoreManager.Instance.TotalStars ();
		int [] starPoints = ChestsManager.Instance.ChestStarPoints;
		foreach (int p in starPoints) {
			// Each star threshold maps to level index p/3 - 1, so 12 stars places the chest 370
			// right and 300 below level index 3.
			int idx = p / 3 - 1;
			GameObject chestdto = Instantiate (chestPrefab);
			chestdto.transform.SetParent (dragon.transform.parent, false);
			chestdto.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (buttonPositions [idx].x+370.0f, buttonPositions [idx].y-300.0f);
			chestdto.GetComponent<chestController> ().requiredstars = p;
			chestdto.GetComponent<chestController> ().SetTotalStars (total);
		}
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	public void onLevelSelect(int index)
	{
		
		// The level opens when unlocked by score or in unlockedMode; with no lives the add-heart
		// flow opens instead.
		bool unlocked = (ScoreManager.Instance.isLevelUnlocked (index) || UserManager.Instance.unlockedMode);
		if (unlocked) {
			mapSceneController controller = this.gameObject.GetComponentInParent<mapSceneController> ();

			if (livesManager.Instance.CurrentLives > 0) {
				controller.ShowClouds ();
				GameManager.Instance.CurrentLevelIndex = index;
			} else {
				controller.gameObject.GetComponentInChildren<livesWidget> ().onAddHeart ();
			}
		}
	}

	public void openChestExplosion(Vector2 v)
	{
		explosions.transform.localScale = new Vector3 (10.0f, 10.0f, 1.0f);
		explosions.GetComponent<RectTransform> ().anchoredPosition = v;
		explosion1.Play ();
		explosion2.Play ();
		Debug.Log ("Start "+Time.time);
	}

	public void onParticleSystemFinished(ParticleSystem ps)
	{
		// The world-unlock burst hides its own image; any other finished system hides the chest
		// explosion image.
		if (ps == louketoExplosion) {
			louketoExplosionImage.transform.localScale = Vector3.zero;	
		} else {
			explosions.transform.localScale = new Vector3 (0.0f, 0.0f, 1.0f);
		}
	}

	public void onFriendsAvailable()
	{
		
	}

	public void onFriendsImagesAvailable()
	{
		// Re-runs photo assignment once friend pictures arrive.
		ShowFriendsImages ();
	}
}
