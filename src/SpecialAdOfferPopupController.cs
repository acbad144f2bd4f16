/*
 * Shows a popup offering a rewarded video for a coin amount read from remote settings. Start fills
 * the labels and logs the offer only when an ad is available. Both buttons play a tap sound, ask
 * the child dragonPopController to animate out with a tag, and tell navigation WillPop at once.
 * The actual Pop happens in onAnimationComplete when the animation reports back, and tag 1 also
 * starts the rewarded ad.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics.Experimental;

using DG.Tweening;
using Assets.Code.BackendManagers;

public class SpecialAdOfferPopupController : MonoBehaviour, animationEventsListener {
    public Text lbl_title;
    public Text lbl_top;
    public Text lbl_button;
    public Text lbl_limited;

    void Start() {
        // The offer is logged as shown only when an ad can actually play; the labels below are
        // filled either way.
        if (RewardedVideoManager.Instance.IsAvailable ()) {
            AnalyticsEvent.AdOffer (true, null, "SpecialOffer");
            FacebookAnalyticsManager.LogRewardedAdShown ( "SpecialOffer");
        }

        int coins = RemoteSettingsManager.Instance.GetInt ("SpecialRewardedVideoCoins");
        lbl_title.text = LocalizationManager.GetString ("doublecoinstitle");
        lbl_limited.text = LocalizationManager.GetString ("limitedtimeoffer");
        // Example: with SpecialRewardedVideoCoins at 50, every "#" in the localized description
        // becomes 50.
        lbl_top.text = LocalizationManager.GetString ("doublecoinsdescription").Replace ("#", coins.ToString());
        lbl_button.text = LocalizationManager.GetString ("doublecoinsget").Replace ("#", coins.ToString());
    }

    // Update is called once per frame
    void Update () {}

    public void onClose() {
        SoundEffectsManager.Instance.PlayEffect (Resources.Load ("sounds/tap") as AudioClip);
        GetComponentInChildren<dragonPopController> ().Disapear (this, 0);
        NavigationItem item = this.GetComponent<NavigationItem>();
        item.navigationController.WillPop();
    }

    /// <summary>
    /// Called back by dragonPopController when its disappear animation ends, with the tag given to
    /// Disapear; any other tag leaves the popup in place.
    /// </summary>
    public void onAnimationComplete(int tag){
        switch(tag){
        case 0:
            NavigationItem item = this.GetComponent<NavigationItem>();
            item.navigationController.Pop();
            break;
        case 1: //show reward ad
            NavigationItem navigationItem = this.GetComponent<NavigationItem>();
            navigationItem.navigationController.Pop();
            // The ad is requested after Pop, so the popup has already left navigation when the ad
            // starts.
            RewardedVideoManager.Instance.PlayRewardedAd("SpecialOffer");
            break;
        }
    }

    public void onGetIt() {
        SoundEffectsManager.Instance.PlayEffect (Resources.Load ("sounds/tap") as AudioClip);
        // Tag 1 sends the completion to the branch that plays the rewarded ad.
        GetComponentInChildren<dragonPopController> ().Disapear (this, 1);
        NavigationItem item = this.GetComponent<NavigationItem>();
        item.navigationController.WillPop();
    }
}
