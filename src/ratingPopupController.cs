/*
 * Shows the rate-the-game popup on a rope-hung panel. Start fills the labels, works out how far
 * the ropes should fall so the panel fits the screen, and presents it. Rate opens the store page;
 * rate and no both tell RatingManager never to ask again, while close calls onLater. All three
 * share Close, which animates the ropes away, and the screen pops when the animation reports tag
 * 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class ratingPopupController : MonoBehaviour, animationEventsListener {
    public Text lbl_title;
    public Text lbl_description;
    public Text lbl_rate;
    public Text lbl_later;
    public Text lbl_no;

    void Start() {
        lbl_title.text = LocalizationManager.GetString ("ratetitle");
        lbl_description.text = LocalizationManager.GetString ("ratedescription");
        lbl_rate.text = LocalizationManager.GetString ("ratethegame");
        lbl_later.text = LocalizationManager.GetString ("ratelater");
        lbl_no.text = LocalizationManager.GetString ("nothanks");

        ropesController rc = GetComponentInChildren<ropesController> ();
        NavigationItem ni = this.GetComponent<NavigationItem>();
        RectTransform parentTransform = ni.gameObject.GetComponent<RectTransform>();
        float height = parentTransform.rect.height * parentTransform.localScale.y;
        // bgheight is the ropes panel's own height; defheight is a fixed 600 used in the fit check
        // below.
        float bgheight = rc.GetComponent<RectTransform>().sizeDelta.y;
        float defheight = 600f;

        // Example: bgheight 800 on a 1000-high screen gives 600 + 100 = 700. That is above 500, so
        // deltaH is 200.
        if (defheight + (bgheight - defheight) / 2f > height / 2f) {			
            rc.deltaH = (int)(defheight + (bgheight - defheight) / 2f - height / 2f);
        } else {
            rc.deltaH = 0;
        }
        // Records the start position that Present moves from.
        rc.UpdateSizeAndPosition ();
        rc.Present ();
    }

    // Update is called once per frame
    void Update() {}

    public void onClose() {
        SoundEffectsManager.Instance.PlayEffect (Resources.Load ("sounds/tap") as AudioClip);
        RatingManager.Instance.onLater ();
        Close ();
    }

    public void onRate() {
        SoundEffectsManager.Instance.PlayEffect (Resources.Load ("sounds/tap") as AudioClip);

        // Application.OpenURL hands the market: URI to the operating system.
        Application.OpenURL ("market://details?id=com.alsavio.dasm.match3");
        RatingManager.Instance.neverAgain ();
        Close ();
    }

    public void onNo() {
        SoundEffectsManager.Instance.PlayEffect (Resources.Load ("sounds/tap") as AudioClip);
        RatingManager.Instance.neverAgain ();
        Close ();
    }

    /// <summary>
    /// Shared exit path: the ropes animate now, WillPop is called now, and Pop waits for
    /// onAnimationComplete.
    /// </summary>
    private void Close() {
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
}
