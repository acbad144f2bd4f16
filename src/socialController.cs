/*
 * Runs the social screen: Facebook login and invite, sharing to Facebook and Twitter, and
 * following pages whose ids and URLs come from remote settings. Start registers with UserManager
 * for login changes and shows the login image only while logged out. It then sizes and presents
 * the ropes panel with the same fit check as the rating popup. Invite starts a Facebook login when
 * needed, and the login-change callback sends the invite afterwards. OnDestroy removes the
 * registration.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics.Experimental;

using System.Collections;

using Facebook.Unity;
using DG.Tweening;

public class socialController : MonoBehaviour, animationEventsListener, IUserLogedInStateChangedListener{
    public Image loginimage;
    public Text lbl_title;
    public Text lbl_loginto;
    public Text lbl_invite;
    public Text lbl_share;
    public Text lbl_follow;

    // Use this for initialization
    void Start () {
        lbl_title.text = LocalizationManager.GetString ("login");
        lbl_loginto.text = LocalizationManager.GetString ("loginto");
        lbl_invite.text = LocalizationManager.GetString ("invite");
        lbl_share.text = LocalizationManager.GetString ("share");
        lbl_follow.text = LocalizationManager.GetString ("follow");

        UserManager.Instance.AddListener(this);

        // The login image is visible only while logged out.
        loginimage.gameObject.SetActive(!FB.IsLoggedIn);

        ropesController rc = GetComponentInChildren<ropesController> ();
        NavigationItem ni = this.GetComponent<NavigationItem>();
        RectTransform parentTransform = ni.gameObject.GetComponent<RectTransform>();
        float height = parentTransform.rect.height * parentTransform.localScale.y;
        float bgheight = rc.GetComponent<RectTransform>().sizeDelta.y;
        float defheight = 600f;

        // Example: a 700-high panel on a 1000-high screen gives 600 + 50 = 650. That is above 500,
        // so deltaH is 150.
        if (defheight + (bgheight - defheight) / 2f > height / 2f) {         
            rc.deltaH = (int)(defheight + (bgheight - defheight) / 2f - height / 2f);
        } else {
            rc.deltaH = 0;
        }
        rc.UpdateSizeAndPosition ();
        rc.Present ();
    }

    void OnDestroy() {
        UserManager.Instance.RemoveListener(this);
    }

    // Update is called once per frame
    void Update () {}

    public void onInvite() {
        SoundEffectsManager.Instance.PlayEffect (Resources.Load ("sounds/tap") as AudioClip);
        // When logged out, the invite waits: onLogedInStateChanged sends it once the login
        // succeeds.
        if (!FB.IsLoggedIn) {
            UserManager.Instance.FBLogin();
        } else {
            DoInvite();
        }
    }

    public void onFB_Follow() {
        SoundEffectsManager.Instance.PlayEffect (Resources.Load ("sounds/tap") as AudioClip);
        // Opens the Facebook page URI built from the page id in remote settings.
        Application.OpenURL("fb://page/" + RemoteSettingsManager.Instance.GetString("fbPageId"));
    }

    public void onTW_Follow() {
        SoundEffectsManager.Instance.PlayEffect (Resources.Load ("sounds/tap") as AudioClip);
        Application.OpenURL(RemoteSettingsManager.Instance.GetString("TwitterUrl"));
    }

    public void onFB_Share() {
        SoundEffectsManager.Instance.PlayEffect (Resources.Load ("sounds/tap") as AudioClip);
        // Logged before the share dialog opens, so a cancelled share is still counted.
        AnalyticsEvent.SocialShare (ShareType.None, SocialNetwork.Facebook, UserManager.Instance.UserId);
        FB.ShareLink(
            new Uri(RemoteSettingsManager.Instance.GetString("FBShareOneLink")),
            "Color Buddies",
            "Come and play this wonderful game",
            new Uri (RemoteSettingsManager.Instance.GetString("PreviewImageUrl")),
            null
        );
    }

    public void onTW_Share() {
        SoundEffectsManager.Instance.PlayEffect (Resources.Load ("sounds/tap") as AudioClip);
        AnalyticsEvent.SocialShare (ShareType.None, SocialNetwork.Twitter, UserManager.Instance.UserId);
        // The tweet needs the preview image bytes, so they are downloaded in a coroutine first.
        StartCoroutine("LoadTwImage");
    }

    private IEnumerator LoadTwImage() {
        byte[] imagebytes = null;
        using (WWW www = new WWW(RemoteSettingsManager.Instance.GetString("PreviewImageUrl"))) {
            // Yielding the WWW waits until the download finishes, and the bytes are read before
            // the using block disposes it.
            yield return www;
            imagebytes = www.bytes;
        }
        UserManager.Instance.SendFullTweet("Collor Budies is Great", imagebytes, RemoteSettingsManager.Instance.GetString("InviteAppLinkUrl"));

    }

    public void onClose() {
        SoundEffectsManager.Instance.PlayEffect (Resources.Load ("sounds/tap") as AudioClip);
        GetComponentInChildren<ropesController> ().Disapear (this, 0);
        NavigationItem item = this.GetComponent<NavigationItem>();
        item.navigationController.WillPop();
    }

    public void onAnimationComplete(int tag){
        switch(tag){
        case 0:
            NavigationItem item = this.GetComponent<NavigationItem>();
            item.navigationController.Pop();
            break;
        }
    }

    /// <summary>
    /// Called by UserManager on every login change. Any login while this screen is open sends an
    /// invite, not only one started from onInvite.
    /// </summary>
    public void onLogedInStateChanged() {
        loginimage.gameObject.SetActive (!FB.IsLoggedIn);
        if(FB.IsLoggedIn) {
            DoInvite();
        }
    }

    private void DoInvite() {
        AnalyticsEvent.SocialShare (ShareType.Invite, SocialNetwork.Facebook, UserManager.Instance.UserId);
        // Sends an app request with the remote invite text; the callback only logs the raw result.
        FB.AppRequest(
            RemoteSettingsManager.Instance.GetString("InviteText"),
            null,
            null,null,null,null,null,
            delegate (IAppRequestResult result) {
                Debug.Log(result.RawResult);
            }
        );
    }
}
