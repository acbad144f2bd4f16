/*
 * Coin balance widget that subscribes to CoinsManager and OffersManager in Start and unsubscribes
 * in OnDestroy. Each notification refreshes the matching display: balance text or offer icon.
 * Tapping it pushes a coin packs screen onto a NavigationController.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.BackendManagers;

public class coinsWidgetController : MonoBehaviour, iCoinsManagerListener, OffersManager.IOffersManagerListener {
	public Text lbl_coins;
	public Image offer_image;
	public GameObject CoinPacksPrefab;
    public Canvas navigationCanvas;
	// Use this for initialization
	void Start () {
		CoinsManager.Instance.AddListener (this);
		OffersManager.Instance.AddListener (this);
		onCoinsChanged ();
		setOffersVisibility ();
	}

	/// <summary>
	/// offer_image is optional; when present it is shown only while ActiveOffer has at least one
	/// element.
	/// </summary>
	public void setOffersVisibility(){
		if( offer_image != null )
			offer_image.gameObject.SetActive (OffersManager.Instance.ActiveOffer.Length>0);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnDestroy(){
		CoinsManager.Instance.RemoveListener (this);
		OffersManager.Instance.RemoveListener (this);
	}

	public void onCoinsChanged()
	{
		lbl_coins.text = CoinsManager.Instance.CurrentBalance.ToString ();
	}

	public void onShowCoins()
	{
        // The tap does nothing, not even the sound, until the Purchaser reports it is initialized.
        if (Purchaser.Instance().IsInitialized())
        {
            SoundEffectsManager.Instance.PlayEffect(Resources.Load<AudioClip>("sounds/tap"));
            // An assigned navigationCanvas takes precedence; otherwise the nearest
            // NavigationController among the parents is used.
            NavigationController navigationController = navigationCanvas == null ? GetComponentInParent<NavigationController>() : navigationCanvas.GetComponent<NavigationController>();
            GameObject newItem = Instantiate(CoinPacksPrefab);
            navigationController.Push(newItem);
        }
	}

	// MARK - IOffersManagerListener -

	public void onOfferEnded()
	{
		setOffersVisibility ();
	}
}
