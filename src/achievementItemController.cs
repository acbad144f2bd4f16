/*
 * Fills one achievement row in Start from the achievment `a` and the parent scroll controller,
 * both assigned by achievementsScrollController before Start runs. It also handles the row's
 * Facebook share, tweet and reward-collect buttons. The accomplished and rewarded flags of `a`
 * decide which buttons, marks and colors show. Collecting a reward uses the parent's shared
 * particle sprite and sound, moving the sprite onto the collect button and parking it offscreen
 * one second later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics.Experimental;
using UnityEngine.Analytics;
using System.Collections.Generic;
using Facebook.Unity;
using System;

public class achievementItemController : MonoBehaviour {
	public Text lbl_name;
	public Text lbl_description;
	public Text lbl_reward;
	public Text lbl_progress;
	public Text lbl_collect;
    public Text lbl_collected;
	public Image img_icon;
    public Image img_reward;
    public Image img_collected;
	public Button btn_fb;
	public Button btn_tw;
	public Button btn_collect;
	public Image img_bg;
	public Image img_progress;
	public Material grayscale;
    public Sprite[] rewardsprites;
    public Sprite[] bgsprites;
	public achievementsScrollController parentcontroller;


	public achievment a;

	// Use this for initialization
	void Start () {
		lbl_collect.text = LocalizationManager.GetString("collect");
        lbl_collected.text = LocalizationManager.GetString("collected");
        lbl_name.text = LocalizationManager.GetString(a.name);
        lbl_name.color = a.accomplished ? new Color(241f/255f,130f/255f,111f/255f) : new Color(1f,1f,1f);
        lbl_description.text = LocalizationManager.GetString("d"+a.name);
        lbl_description.color = a.accomplished ? new Color(111f / 255f, 80f / 255f, 62f / 255f) : new Color(106f / 255f, 106f / 255f, 106f / 255f);
        lbl_reward.text = a.rewardName;
        lbl_reward.color = lbl_description.color;
        img_bg.sprite = a.accomplished ? bgsprites[0] : bgsprites[1];
        img_icon.sprite = Resources.Load<Sprite>("achievements/" + a.icon);
        img_icon.material = a.accomplished ? null : grayscale;
        btn_fb.gameObject.SetActive(a.accomplished);
        btn_tw.gameObject.SetActive(a.accomplished);
        // Collect shows only for accomplished, unrewarded achievements, and the collected mark
        // only for accomplished, rewarded ones. The reward image shows whenever the reward is
        // still unclaimed.
        btn_collect.gameObject.SetActive(a.accomplished && !a.rewarded);
        img_collected.gameObject.SetActive(a.accomplished && a.rewarded);
        img_reward.gameObject.SetActive(!a.rewarded);
        img_reward.sprite = rewardsprites[a.RewardIndex];
        // For example, progress 3 of tot 4 gives 3*100/4 = 75, so the text reads the progress
        // string plus "75%" and the bar below is scaled to 0.75.
        int progress = Mathf.RoundToInt(a.progress * 100f / a.tot);
        lbl_progress.text = a.accomplished ? LocalizationManager.GetString("completed") : LocalizationManager.GetString("progress") + progress.ToString() + "%";
		// An accomplished achievement always shows a full bar and the "completed" text, whatever
		// the computed percentage is.
		if (a.accomplished) {
			img_progress.transform.localScale = Vector3.one;
		}
		else
		{
			img_progress.transform.localScale = new Vector3(progress / 100f, 1f, 1f);
		}
    }

	public void onFB()
	{
        SoundEffectsManager.Instance.PlayEffect(Resources.Load<AudioClip> ("sounds/tap"));
		AnalyticsEvent.SocialShare (ShareType.None, SocialNetwork.Facebook, UserManager.Instance.UserId);
        string achievemnetAppLink = RemoteSettingsManager.Instance.GetString("AchievemnetsAppLinkUrl");
        // The achievement name and icon are appended as query parameters to the remotely
        // configured link that is shared.
        achievemnetAppLink+="?name="+a.name+"&image="+a.icon;
        FB.ShareLink(new Uri(achievemnetAppLink), string.Empty, string.Empty, null);
	}

	public void onTwitter()
	{
		SoundEffectsManager.Instance.PlayEffect(Resources.Load<AudioClip> ("sounds/tap"));
		// The coroutine is started by name, so the string must match LoadTwImage exactly. The
		// tweet on the next lines goes out straight away with the icon texture already loaded into
		// img_icon.
		StartCoroutine ("LoadTwImage");
		Texture2D texture = img_icon.sprite.texture; 
		UserManager.Instance.SendTweet ("#ColorBuddies "+a.name+" achievement acomplished!",texture);
		AnalyticsEvent.SocialShare (ShareType.None, SocialNetwork.Twitter, UserManager.Instance.UserId);
	}

	private IEnumerator LoadTwImage()
	{
        // The icon jpg is downloaded from a remotely configured folder. On any download error the
        // coroutine ends without tweeting; otherwise it sends the bytes with the app link.
        var url = RemoteSettingsManager.Instance.GetString("AchievementsIconsFolder") + a.icon + ".jpg";
        byte[] imagebytes;
        using (WWW www = new WWW(url))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error)) yield break;
            imagebytes = www.bytes;
        }
        UserManager.Instance.SendFullTweet ("#ColorBuddies "+a.name+" achievement acomplished!", imagebytes,RemoteSettingsManager.Instance.GetString("AchievemnetsAppLinkUrl"));
    }

	public void onReward()
	{
        SoundEffectsManager.Instance.PlayEffect(Resources.Load<AudioClip>("sounds/tap"));
        // RemoveParticle is invoked by name after one second, giving the particle effect time to
        // play at the button.
        Invoke ("RemoveParticle",1f);
        parentcontroller.particleSprite.transform.position = btn_collect.transform.position;

		parentcontroller.achievmentsParticle.GetComponent<ParticleSystem> ().Play ();
		SoundEffectsManager.Instance.PlayEffect (parentcontroller.collectClip);

		// After the reward is granted and flagged, the visibility rules from Start are applied
		// again. This hides collect and shows the collected mark.
		a.GiveReward ();
		a.rewarded = true;
        btn_collect.gameObject.SetActive(a.accomplished && !a.rewarded);
        img_collected.gameObject.SetActive(a.accomplished && a.rewarded);
        img_reward.gameObject.SetActive(!a.rewarded);
	}

    private void RemoveParticle()
    {
        // This matches the offscreen position set in achievementsScrollController.Start.
        parentcontroller.particleSprite.transform.position = new Vector3(-10000f,-10000f,0);
    }
}
