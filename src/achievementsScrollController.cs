/*
 * Builds the achievements screen by instantiating one item prefab per AchievementsManager entry
 * and wiring each one to this controller and its achievement. The items are stacked inside
 * ContentPanel, and the panel height is sized to fit them. The back button or the Android back key
 * plays a tap and loads the scene named by GameManager.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class achievementsScrollController : MonoBehaviour {
	public GameObject achievementItemPrefab;
	public GameObject ContentPanel;
	public GameObject achievmentsParticle;
    public GameObject particleSprite;
	public Text lbl_title;
	List<achievementItemController> controllers;
	public AudioClip collectClip;

	// Use this for initialization
	void Start () {
		lbl_title.text = LocalizationManager.GetString ("achievements");
        // The shared particle sprite stays offscreen until an item's collect button moves it.
        particleSprite.transform.position = new Vector3(-10000f,-10000f,0);
		collectClip = Resources.Load<AudioClip> ("sounds/ColorBuddies/AchievementsCollected");
		int nr = AchievementsManager.Instance.Achievments.Length;
		controllers = new List<achievementItemController>();
		for (int i = 0; i < nr; i++) {
			GameObject newItem = Instantiate(achievementItemPrefab);
			achievementItemController controller = newItem.GetComponent<achievementItemController>();
			controller.parentcontroller = this;
			controller.a=AchievementsManager.Instance.Achievments[i];
			newItem.transform.SetParent(ContentPanel.transform, false);
			newItem.transform.localScale = Vector3.one;
			// Items are spaced 500 units apart, starting 100 down: i = 0 sits at -100 and i = 2 at
			// -1100.
			newItem.GetComponent<RectTransform>().anchoredPosition = new Vector2 (0f, -500*i-100);
			controllers.Add(controller);
		}
		var contentSizeVect = ContentPanel.GetComponent<RectTransform> ().sizeDelta;
		// For example, 3 items give 500*3 + 100 = 1600, which reaches 500 past the last item's
		// offset of -1100.
		contentSizeVect.y = 500 * nr + 100;
		ContentPanel.GetComponent<RectTransform> ().sizeDelta = contentSizeVect;
	}

	// Update is called once per frame
	void Update () {
		// The Android back key leaves the screen, once a press.
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown (KeyCode.Escape)) {
			onBack ();
		}
	}

	void OnApplicationPause(bool isPaused)
	{
		// The pause state is passed on to the IronSource agent.
		IronSource.Agent.onApplicationPause(isPaused);
	}

	public void onBack()
	{
		SoundEffectsManager.Instance.PlayEffect(Resources.Load<AudioClip> ("sounds/tap"));
		SceneManager.LoadScene (GameManager.Instance.sceneToReturn);
	}
}
