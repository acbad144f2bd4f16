/*
 * Drives the in-game pause popup. Start localizes the labels, restores both volume sliders from
 * PlayerPrefs, sizes and presents the rope panel, and shows the friends bar half a second later.
 * Each button plays a tap sound and starts the rope panel's exit with a tag. onAnimationComplete
 * receives that tag once the animation ends, saves both volumes, then pops the popup (0), restarts
 * (1) or leaves for the map (3). Unless lives are immune, restart and menu go through a pushed
 * warning popup instead of changing scene directly.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics.Experimental;

public class PauseController : MonoBehaviour, animationEventsListener 
{
	public Text lbl_title;
	public Text lbl_music;
	public Text lbl_effets;
	public Slider sld_music;
	public Slider sld_effects;
	public GameController gamecontroller;
	public GameObject warningPrefab;
	int nleft;

	// Use this for initialization
	void Start () 
	{
		lbl_title.text = LocalizationManager.GetString("paused");
		lbl_music.text = LocalizationManager.GetString("music");
		lbl_effets.text = LocalizationManager.GetString("soundfx");

		// Cached once here and passed back to the game controller each time the music slider
		// moves.
		nleft = gamecontroller.toClearLeft ();

		sld_music.value = PlayerPrefs.GetFloat ("musicVol", 0.5f);
		sld_effects.value = PlayerPrefs.GetFloat ("effectsVol", 0.5f);

		// set ropes position
		ropesController ropes = GetComponentInChildren<ropesController>();
		NavigationItem navItem = GetComponent<NavigationItem> ();
		RectTransform navTransform = navItem.gameObject.GetComponent<RectTransform> ();
		float navHeightSize = navTransform.rect.height * navTransform.localScale.y;
		float myheightSize = ropes.GetComponent<RectTransform> ().sizeDelta.y;
		// Lifts the rope panel by how far its centre line sits above half the navigation height.
		// Example: a panel height of 1400 and a navigation height of 1200 give 1000 + 200 = 1200
		// against 600, so deltaH is 600.
		if (1000f + (myheightSize - 1000f) / 2f > navHeightSize / 2)
			ropes.deltaH = (int)(1000f + (myheightSize - 1000f) / 2 - navHeightSize / 2);
		else
			ropes.deltaH = 0;

		friendsBarController friendsBar = GetComponentInChildren<friendsBarController> ();
		// A logged-in player gets 300 more, and the total is capped at 440, so the example above
		// ends at 440 rather than 900.
		if (Facebook.Unity.FB.IsLoggedIn)
			ropes.deltaH += 300;
		if (ropes.deltaH > 440)
			ropes.deltaH = 440;
		
		
		ropes.UpdateSizeAndPosition ();
		ropes.Present ();
		friendsBar.finalpos = -navHeightSize + 300f;

		Invoke ("ShowFriendsBar", 0.5f);
	}
	void ShowFriendsBar()
	{
		friendsBarController friendsBar = GetComponentInChildren<friendsBarController> ();
		friendsBar.Present ();
	}
	void OnDestroy()
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void onMenu() 
	{
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
		GetComponentInChildren<ropesController>().Disapear (this, 3);
		GetComponentInChildren<friendsBarController>().Disapear ();
	}
	public void onSettings() 
	{
	}
	public void onRestart() 
	{
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
		ropesController ropes = GetComponentInChildren<ropesController>();
		// Restart needs at least one life; with none the panel stays open and only shows a
		// message.
		if(livesManager.Instance.CurrentLives > 0) 
		{
			ropes.Disapear (this, 1);
			GetComponentInChildren<friendsBarController>().Disapear ();
		} else 
		{
			ropes.ShowMessage ("NOT ENOUGH LIVES");

		}
	}
	public void onContinue() 
	{
		onClose ();
	}
	public void onMusicVolumeChanged()
	{
		PlayerPrefs.SetFloat ("musicVol", sld_music.value);
		gamecontroller.UpdateVolumes (nleft);
	}

	public void onClose() 
	{
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
		GetComponentInChildren<ropesController>().Disapear (this, 0);
		GetComponentInChildren<friendsBarController>().Disapear ();
		gameObject.GetComponent<Image> ().DOColor (new Color (0f, 0f, 0f, 0f), 0.5f);

		NavigationItem navItem = GetComponent<NavigationItem> (); 
		// WillPop is signalled now; the actual Pop waits for tag 0 in onAnimationComplete after
		// the exit animation.
		navItem.navigationController.WillPop ();

	}

	public void onAnimationComplete(int tag)
	{
		
		// Volumes are persisted and applied for every tag, before the branch, so slider changes
		// stick whichever button closed the popup.
		PlayerPrefs.SetFloat ("musicVol", sld_music.value);
		PlayerPrefs.SetFloat ("effectsVol", sld_effects.value);
		SoundEffectsManager.Instance.Volume = sld_effects.value;
		MusicManager.Instance.Volume = sld_music.value;


		switch (tag) 
		{
		case 0:
			NavigationItem navItem = GetComponent<NavigationItem> (); 
			navItem.navigationController.Pop (); 

			break;

		case 1:
			if (livesManager.Instance.isImmune == false) {
				NavigationItem navItem2 = GetComponent<NavigationItem> (); 
				GameObject warning = UnityEngine.Object.Instantiate (warningPrefab); 
				// Only the gameScene route sets gamecontroller, because the warning uses it only
				// to build the pre-game popup for a retry.
				warning.GetComponent<loseLevelWarningController> ().sceneToGo = "gameScene";
				warning.GetComponent<loseLevelWarningController> ().gamecontroller = gamecontroller;
				navItem2.navigationController.Push (warning); 
				ropesController warningRC= warning.GetComponentInChildren<ropesController>();
				warningRC.UpdateSizeAndPosition ();
			} else {
				AnalyticsEvent.LevelQuit (GameManager.Instance.CurrentLevelIndex + 1);
				SceneManager.LoadScene ("gameScene");
			}
				break;

				case 3:
			if (livesManager.Instance.isImmune == false) {
				NavigationItem navItem2 = GetComponent<NavigationItem> (); 
				GameObject warning = UnityEngine.Object.Instantiate (warningPrefab); 
				warning.GetComponent<loseLevelWarningController> ().sceneToGo = "mapScene";
				navItem2.navigationController.Push (warning);
				ropesController warningRC= warning.GetComponentInChildren<ropesController>();
				warningRC.UpdateSizeAndPosition ();
			} else {
				AnalyticsEvent.LevelQuit (GameManager.Instance.CurrentLevelIndex + 1);
				SceneManager.LoadScene ("mapScene");
			}
				break;

		}

	}
}
