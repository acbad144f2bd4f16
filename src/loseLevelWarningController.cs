/*
 * Runs the confirmation popup shown before quitting or restarting a level. Start picks the text by
 * sceneToGo and presents the rope panel, and both buttons fade the background while the ropes
 * leave with a tag. Cancel (0) pops back and presents again the ropes of whatever is now on top.
 * Quit (1) logs the abort, takes a life, and either pushes the pre-game popup for a retry or loads
 * sceneToGo.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics.Experimental;

public class loseLevelWarningController : MonoBehaviour, animationEventsListener 
{
	public string sceneToGo;
	public GameController gamecontroller;
	public Text maintext;
	public Text buttontext;
	public Text lbl_title;
	public Text lbl_noway;

		// Use this for initialization
	void Start () 
	{
		lbl_title.text = LocalizationManager.GetString("areyousure");
		lbl_noway.text = LocalizationManager.GetString("noway");
		// Any value other than gameScene gets the quit wording.
		if(sceneToGo =="gameScene")
		{
			maintext.text = LocalizationManager.GetString("looseprogress1");
			buttontext.text = LocalizationManager.GetString("retry");
		} else {
			maintext.text = LocalizationManager.GetString("looseprogress2");
			buttontext.text = LocalizationManager.GetString("quit");
		}

		// set ropes position
		ropesController ropes = GetComponentInChildren<ropesController>();
		NavigationItem navItem = GetComponent<NavigationItem> ();
		RectTransform navTransform = navItem.gameObject.GetComponent<RectTransform> ();
		float navHeightSize = navTransform.rect.height * navTransform.localScale.y;
		float myheightSize = ropes.GetComponent<RectTransform> ().sizeDelta.y;
		// Uses the same centring as the pause popup but around 600, with no login offset or cap.
		// Example: a panel of 800 and a navigation height of 1000 give 700 against 500, so deltaH
		// is 200.
		if (600f + (myheightSize - 600f) / 2f > navHeightSize / 2)
			ropes.deltaH = (int)(600f + (myheightSize - 600f) / 2 - navHeightSize / 2);
		else
			ropes.deltaH = 0;
		ropes.Present ();

	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void onQuit() 
	{
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
		GetComponentInChildren<ropesController>().Disapear (this,1);
		this.gameObject.GetComponent<Image> ().DOColor (new Color (0f, 0f, 0f, 0f), 0.5f);
	}
	public void onCancel() 
	{
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
		GetComponentInChildren<ropesController>().Disapear (this, 0);
		this.gameObject.GetComponent<Image> ().DOColor (new Color (0f, 0f, 0f, 0f), 0.5f);
	}

	public void onAnimationComplete(int tag)
	{
		switch (tag) 
		{
		case 0:
			NavigationItem navItem = GetComponent<NavigationItem> (); 
			navItem.navigationController.Pop (); 
			GameObject topGame = navItem.navigationController.TopGameObject;
			// When pushed from PauseController, the popup underneath had its ropes sent away
			// first, so they are presented again here.
			if (topGame != null)
				topGame.GetComponentInChildren<ropesController> ().Present ();

			break;
		case 1:
			AnalyticsEvent.LevelQuit (GameManager.Instance.CurrentLevelIndex  + 1);
			FacebookAnalyticsManager.LogAbortedLevelEvent ((GameManager.Instance.CurrentLevelIndex  + 1).ToString ());
			// The life is taken unconditionally; PauseController only pushes this popup when lives
			// are not immune.
			livesManager.Instance.DecreaseLives ();
			if (sceneToGo == "gameScene") {
				NavigationItem navItem1 = GetComponent<NavigationItem> ();
				NavigationController controller = navItem1.navigationController;
				GameObject nextPopup = UnityEngine.Object.Instantiate(gamecontroller.pregamePop); 
				nextPopup.GetComponent<pregamePopupController> ().fromReplay = true;
				controller.Push (nextPopup); 
			}
			else
				SceneManager.LoadScene (sceneToGo);
			break;
		}
	}
}
