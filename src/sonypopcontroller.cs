/*
 * Shows a gift popup that grants its reward when closed. Close animates the dragon popup away.
 * When it reports tag 0, the player gets 200 coins, three HELPER powers and one ANGER power, and
 * the gift is marked received. The screen then pops and the optional listener is told.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using Assets.Code.BackendManagers;

public class sonypopcontroller : MonoBehaviour, animationEventsListener {
    public Text lbl_title;
    public Text lbl_thanks;

    /// <summary>
    /// Lets whoever shows the popup learn when it has gone.
    /// </summary>
    public interface ISonyPopupListener {
        void onSonyClosed();
    }

    private ISonyPopupListener listener;

	// Use this for initialization
	void Start () {
        lbl_title.text = LocalizationManager.GetString ("specialgift");
        lbl_thanks.text = LocalizationManager.GetString ("thanks");
    }

    // Update is called once per frame
    void Update () {}

    public void onClose() {
        SoundEffectsManager.Instance.PlayEffect (Resources.Load ("sounds/tap") as AudioClip);
        GetComponentInChildren<dragonPopController> ().Disapear (this, 0);
        NavigationItem item = this.GetComponent<NavigationItem>();
        item.navigationController.WillPop();
    }

    public void onAnimationComplete(int tag){
        switch(tag){
        case 0:
            // The rewards come only after the close animation, and every close grants them.
            CoinsManager.Instance.AddCoins (200);
            DragonPowersManager.Instance.AddPower ((int)DragonPower.DragonType.HELPER, 3);
            DragonPowersManager.Instance.AddPower ((int)DragonPower.DragonType.ANGER, 1);
            UserManager.Instance.HasReceivedSonyGift = true;
            NavigationItem item = this.GetComponent<NavigationItem>();
            item.navigationController.Pop();
            // The listener is optional and is called after Pop.
            if (listener != null) listener.onSonyClosed ();
            break;
        }
    }

    public ISonyPopupListener Listener{ 
        get{ return this.listener; } 
        set { this.listener = value; }
    }
}
