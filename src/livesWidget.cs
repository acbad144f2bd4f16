/*
 * Keeps a five-heart lives display in step with livesManager. It registers as a listener in Start,
 * unregisters in OnDestroy and redraws through ShowLives on every change. ShowLives chooses
 * between a once-a-second regeneration timer and a once-a-second immunity countdown, and
 * UpdateImmune calls it again when immunity ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CoinsManager = Assets.Code.BackendManagers.CoinsManager;

public class livesWidget : MonoBehaviour, iLivesManagerListener 
{
	public Text lbl_time;
	public Button btn_add;
	public Image[] hearts;
	public Sprite hearton;
	public Sprite heartoff;
	public Canvas popupCanvas;
	public GameObject livesPopup;
	public Text lbl_unlimited;

	// Use this for initialization
	void Start () 
	{
		lbl_unlimited.text = LocalizationManager.GetString("unlimited");
		ShowLives ();
		livesManager.Instance.AddListener (this);
	}
	
	// Update is called once per frame
	void Update () 
	{

	}
	void OnDestroy()
	{
		livesManager.Instance.RemoveListener (this);
	}

	public void ShowLives()
	{
		// Cancels the previous repeating timer, so repeated redraws never leave two timers
		// running.
		CancelInvoke ();
		if (livesManager.Instance.isImmune == false) 
		{
			lbl_unlimited.gameObject.SetActive (false);
			int lives = livesManager.Instance.CurrentLives;
			for (int i = 0; i < 5; i++) 
			{
				hearts [i].gameObject.SetActive(true);
				// Example: with 3 lives, hearts 0 to 2 are on and 3 and 4 are off, and the timer
				// starts because 3 is under 5.
				if (i < lives)
				{
					hearts [i].sprite = hearton;

				} 
				else 
				{
					hearts [i].sprite = heartoff;
				}
			}
			if (lives < 5) {
				InvokeRepeating ("UpdateTimer", 0, 1);
				btn_add.gameObject.SetActive(true);

			} else {
				btn_add.gameObject.SetActive(false);
				lbl_time.text = LocalizationManager.GetString ("full");
			}
		} else {
			// Immune mode keeps only heart 0 visible beside the unlimited label.
			for (int i = 1; i < 5; i++)
				hearts [i].gameObject.SetActive (false);
			lbl_unlimited.gameObject.SetActive (true);
			btn_add.gameObject.SetActive(false);

			InvokeRepeating ("UpdateImmune", 0, 1);
		
		}
	}
	void UpdateImmune()
	{
		if (livesManager.Instance.isImmune == true) {
			string msg = livesManager.Instance.ImmuneMinutes ();
			// An empty message leaves the previous text on screen; UpdateTimer does the same.
			if (msg != String.Empty)
				lbl_time.text = msg;
		} else {
			ShowLives ();
		}
	}
	void UpdateTimer()

	{
		livesManager.Instance.CheckRegeneration ();
		string msg = livesManager.Instance.timeTillNextLive ();
		if(msg!=String.Empty)
		{
			lbl_time.text = msg;
		}

	}

	public void onLivesChanged(int lives)
	{
		ShowLives ();
	}
	public void onAddHeart() 
	{
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
		// Pushes onto the assigned popup canvas's navigation controller when one is set, otherwise
		// onto the nearest parent's.
		NavigationController navigationController = (popupCanvas != null) ? popupCanvas.GetComponent<NavigationController>() : GetComponentInParent<NavigationController>();
		GameObject nextPopup = UnityEngine.Object.Instantiate(livesPopup); 
		navigationController.Push (nextPopup); 


	}

}
