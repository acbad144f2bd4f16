/*
 * Special-offer popup that localizes its labels and acts as the Purchaser's delegate between Start
 * and OnDestroy. Closing, a successful purchase and a failed purchase all go through onClose,
 * which starts the dragonPopController exit animation and calls WillPop. When that animation
 * reports tag 0, the popup is popped from navigation and the listener, if one is set, is told.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.Analytics.Experimental;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;

public class coinOffersController : MonoBehaviour, animationEventsListener, IPurchaserListener {

	public Text lbl_title;
	public Text lbl_subtitle;
	public Text lbl_expiresin;
    /// <summary>
    /// This is write-only: the product is handed straight to the child bundleItemController.
    /// </summary>
    public CoinProduct Product { set { GetComponentInChildren<bundleItemController>().Product = value; } }

	// Use this for initialization
	void Start () {
		lbl_title.text = LocalizationManager.GetString ("specialoffer");
		lbl_subtitle.text = LocalizationManager.GetString ("specialofferdescription");
		lbl_expiresin.text = LocalizationManager.GetString ("expiresin");

		Purchaser.Instance ().Delegate = this;
	}
	void OnDestroy(){
		Purchaser.Instance ().Delegate = null;
	}

	// Update is called once per frame
	void Update () {
		
	}

	// MARK - Button Handlers

	public void onClose()
	{
		SoundEffectsManager.Instance.PlayEffect(Resources.Load<AudioClip> ("sounds/tap"));
		GetComponentInChildren<dragonPopController> ().Disapear (this,0);
		NavigationItem navigationItem = GetComponent<NavigationItem> ();
		navigationItem.navigationController.WillPop ();
	}

	// MARK - animationEventsListener
	 
	public void onAnimationComplete(int tag)
	{
		switch (tag) {
		// Tag 0 is the value onClose passes to Disapear, so this runs once the exit slide ends.
		case 0://removal
			NavigationItem navigationItem = GetComponent<NavigationItem> ();
			navigationItem.navigationController.Pop();
			if (listener != null) {
				listener.onCoinOffersPopupClosed ();
			}
			break;
		default:
			break;
		}
	}

	public void onPurchaserInitialized ()
	{
		
	}
	public void onPurchaseSucces(UnityEngine.Purchasing.Product p){
		onClose ();
	}
	public void onPurchaseFailed(UnityEngine.Purchasing.Product p){
		onClose ();
	}

	public interface ICoinOffersPopupListener{
		void onCoinOffersPopupClosed();
	}
	/// <summary>
	/// The listener may stay null; onAnimationComplete checks for that before calling it.
	/// </summary>
	ICoinOffersPopupListener listener;
	public ICoinOffersPopupListener Listener{
		get { return listener; }
		set { listener = value; }
	}
}
