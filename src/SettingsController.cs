/*
 * Runs the settings screen: the music and effects sliders, a Facebook login toggle, and an
 * optional choice between the local language and English. Start registers for login changes, lays
 * out the panels depending on whether the language panel is shown, loads the saved volumes, then
 * sizes and presents the ropes. onClose saves and applies the volumes, starts the ropes' disappear
 * animation with tag 0, and calls WillPop. The real Pop happens later in onAnimationComplete for
 * that tag, which then presents the ropes of the screen now on top. OnDestroy removes the login
 * listener that Start added.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Analytics;
using Facebook.Unity;

public class settingsController : MonoBehaviour, IUserLogedInStateChangedListener, animationEventsListener
{
	public const string kMusicVol = "musicVol";
	public const string kEffectsVol = "effectsVol";


	public GameObject panel_fb;
	public GameObject panel_lng;
	public GameObject btn_lng;
	public GameObject btn_en;

	public Text lbl_title;
	public Text lbl_music;
	public Text lbl_effects;
	public Text lbl_logindesc;

	public Slider sld_music;
	public Slider sld_effects;

	public Text lbl_fbtext;

	void Start ()
	{
		UserManager.Instance.AddListener (this);
		// Called once here so the button label matches the current login state before any change
		// is reported.
		onLogedInStateChanged ();

		if (!LocalizationManager.Manager.ShoudShowSelectionPopup ()) {
			panel_lng.gameObject.SetActive (false);
			// Without the language panel, the Facebook panel sits 70 units higher (-1880 instead
			// of -1950).
			panel_fb.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -1880);
		}
		else {
			btn_lng.GetComponent<Image> ().sprite = LocalizationManager.Manager.Flag;
			panel_lng.gameObject.SetActive (true);
			panel_fb.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -1950);
            UpdateFlags();
		}

        Localize();

        // Both sliders fall back to 0.5 when no volume has been saved yet.
        sld_music.value = PlayerPrefs.GetFloat (kMusicVol, 0.5f);
		sld_effects.value = PlayerPrefs.GetFloat(kEffectsVol, 0.5f);

		var ropes = GetComponentInChildren<ropesController> ();

		var root = GetComponent<NavigationItem> ();

		var rectWrapper = root.gameObject.GetComponent<RectTransform> ();

		float wrapperHeight = rectWrapper.rect.height * rectWrapper.localScale.y;

		float constHeight = ropes.GetComponent<RectTransform> ().sizeDelta.y;

		// Compares 600 plus half the ropes' height above 600 with half the scaled wrapper height.
		// For example, ropes 1000 tall and a wrapper 1200 tall give 800 > 600, so deltaH = 200; if
		// the wrapper were 1600 tall, deltaH would be 0.
		if (600 + (constHeight - 600) / 2 > wrapperHeight / 2) {
			ropes.deltaH = (int)(600 + (constHeight - 600) / 2 - wrapperHeight / 2);
		}
		else
			ropes.deltaH = 0;

		ropes.UpdateSizeAndPosition ();

		ropes.Present ();
	}

    void Localize()
    {
        lbl_title.text = LocalizationManager.GetString("settings");
        lbl_music.text = LocalizationManager.GetString("music");
        lbl_effects.text = LocalizationManager.GetString("soundfx");
        lbl_logindesc.text = LocalizationManager.GetString("logindesc");
    }

    void UpdateFlags()
    {
        int index = LocalizationManager.Manager.GetSelectedLanguageIndex();

        // Index 0 is the local language and 1 is English; the selected flag is fully opaque and
        // the other is drawn at half alpha.
        if (index == 0)
        {
            btn_lng.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            btn_en.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            btn_lng.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            btn_en.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
    }

    public void onEnglish()
    {
        LocalizationManager.Manager.SetSelectedLanguage(1);
        UpdateFlags();
        Localize();
    }

    public void onLocalLang()
    {
        LocalizationManager.Manager.SetSelectedLanguage(0);
        UpdateFlags();
        Localize();
    }

    void Update ()
	{
	}

	void OnDestroy() 
	{
		UserManager.Instance.RemoveListener (this);
	}

	public void onClose()
	{
		var fx = Resources.Load<AudioClip>("sounds/tap");

        SoundEffectsManager.Instance.PlayEffect(fx);

		// Volumes are saved only on close. The music slider is applied live through
		// onMusicVolumeChanged, but the effects volume takes effect only here.
		PlayerPrefs.SetFloat (kMusicVol, sld_music.value);

		PlayerPrefs.SetFloat(kEffectsVol, sld_effects.value);

		SoundEffectsManager.Instance.Volume = sld_effects.value;

		MusicManager.Instance.Volume = sld_music.value;

		var ropes = GetComponentInChildren<ropesController> ();

		// Tag 0 is the value onAnimationComplete waits for before it pops this screen.
		ropes.Disapear (this, 0);

		gameObject.GetComponent<Image> ().DOColor (new Color (0, 0, 0, 0), 0.5f);

		var nav = GetComponent<NavigationItem> ();

		// Only WillPop is called here; the Pop itself waits for the ropes animation to finish.
		nav.navigationController.WillPop ();
	}

	public void onMusicVolumeChanged()
	{
        MusicManager.Instance.Volume = sld_music.value;
	}

	public void onFB()
	{
		var fx = Resources.Load<AudioClip>("sounds/tap");
        SoundEffectsManager.Instance.PlayEffect(fx);

		if (FB.IsLoggedIn)
		{
			UserManager.Instance.FBLogOut ();
		}
		else
		{
			UserManager.Instance.FBLogin ();
		}
	}

	public void onLogedInStateChanged()
	{
		// The label reflects FB.IsLoggedIn at the time of the call and is not localized.
		lbl_fbtext.text = FB.IsLoggedIn ? "Log Out" : "Log In";
	}

    public void onAnimationComplete(int tag)
    {
        // Other animation tags are ignored, so only the close animation pops the screen.
        if (tag != 0)
            return;

        var root = GetComponent<NavigationItem>();

        root.navigationController.Pop();

        var pgo = root.navigationController.TopGameObject;

        // TopGameObject may be null once the stack is empty, and the new top may have no ropes.
        var ropes = pgo != null ? pgo.GetComponentInChildren<ropesController>() : null;
        if (ropes != null)
            ropes.Present();
    }
}
