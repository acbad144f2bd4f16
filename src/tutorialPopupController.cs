using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tutorial page of the game screen, named in a JSON file under popers/ like the help popups. Closing it
/// shows the next queued page, if any.
/// </summary>
public class tutorialPopupController : MonoBehaviour, animationEventsListener {
	public Text lbl_title;
	public Text lbl_subtitle;
	public GameObject panel;

	public string popername;
	public GameController gameController;

	void Start() {
		JSONObject j = new JSONObject(Resources.Load<TextAsset>("popers/" + popername).text);
		string basetitle = j["title"].str;
		lbl_title.text = LocalizationManager.GetString(basetitle);
		lbl_subtitle.text = LocalizationManager.GetString("d" + basetitle);
		Instantiate(Resources.Load("popers/" + j["prefab"].str), panel.transform);
	}

	public void onClose() {
		SoundEffectsManager.Instance.PlayEffect(Resources.Load<AudioClip>("sounds/tap"));
		GetComponentInChildren<dragonPopController>().Disapear(this, 0);
		GetComponent<NavigationItem>().navigationController.WillPop();
	}

	public void onAnimationComplete(int tag) {
		GetComponent<NavigationItem>().navigationController.Pop();
		gameController.ShowTutorial();
	}
}
