/*
 * Builds the coin shop screen and keeps it in step with purchases and offers. Start registers as
 * Purchaser's delegate and as an OffersManager listener, creates one bundle row per product,
 * stacks the remove-ads and rewarded-video blocks under the rows, and sizes the rope-hung panel to
 * fit. Popular and top-deal flags come from remote index settings and are written onto the
 * products before each row reads them. Close and rewarded-ad buttons animate the ropes away; the
 * screen pops only when ropesController calls onAnimationComplete. OnDestroy undoes both
 * registrations.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Analytics.Experimental;

using DG.Tweening;

using System.Collections.Generic;
using Assets.Code.BackendManagers;

public class coinsShopController : MonoBehaviour, animationEventsListener, IPurchaserListener, OffersManager.IOffersManagerListener {
    public Text lbl_removeads;
    public Text lbl_removeadsios;
    public Text lbl_restore;
    public Text lbl_novideo;
    public Text lbl_playvideo;

    public GameObject coinsItemPrefab;
    public Image bg;
    public GameObject coinsPanel;
    public GameObject rewardedObject;
    public GameObject rewardedOffObject;
    public GameObject noAdsObject;
    public GameObject noAdsiOS;
    public GameObject restore;

    /// <summary>
    /// Rows in product order; onOfferEnded relies on row i here matching product i in
    /// ProductsManager.Products.
    /// </summary>
    public List<bundleItemController> bics;

    public Text noadPrice;
    public Text noadiosPrice;


    // Use this for initialization
    void Start () {
        lbl_removeads.text = LocalizationManager.GetString ("removeads");
        lbl_removeadsios.text = LocalizationManager.GetString ("removeads");
        lbl_restore.text = LocalizationManager.GetString ("restore");
        lbl_novideo.text = LocalizationManager.GetString ("checkbacksoon");
        lbl_playvideo.text = LocalizationManager.GetString("freecoins").Replace("#", RemoteSettingsManager.Instance.GetInt("RewardedVideoCoins").ToString());

        AnalyticsEvent.StoreOpened(StoreType.Premium);

        Purchaser.Instance().Delegate = this;
        OffersManager.Instance.AddListener(this);

        bics = new List<bundleItemController>();

        List<CoinProduct> ps = ProductsManager.Instance.Products;
        // Remote indexes into the product list. An index outside the list marks no product, and
        // both settings may name the same product.
        int pi = RemoteSettingsManager.Instance.GetInt("PopularIndex");
        int dr = RemoteSettingsManager.Instance.GetInt("TopDealIndex");
        for (int i = 0; i < ps.Count; i++) {
            CoinProduct p = ps[i];
            // The flags are written on the product objects before assignment because the row's
            // setter reads them.
            p.IsPopular = i == pi;
            p.IsBestDeal = i == dr;
            GameObject g = GameObject.Instantiate (coinsItemPrefab, coinsPanel.transform, false);
            g.transform.localScale = new Vector3(0.97f, 0.97f, 1f);
            // Rows stack downward 228 units apart: row 0 at y 0, row 2 at y -456.
            g.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -228 * i);
            bundleItemController bic = g.GetComponent<bundleItemController>();            
            bics.Add (bic);
            bic.Product = p;
        }

        bool showRemoveAds = ProductsManager.Instance.ShouldShowRemoveAds;
        // Example: 5 products with remove ads shown give 595 + 1140 + 190 + 228 = 2153 units of
        // panel height.
        float newheight = 595 + ps.Count * 228 + 190 + (showRemoveAds ? 1 : 0) * 228;
        // y is where the next block goes, just under the last row; the remove-ads block moves it
        // down one 228-unit slot.
        float y = ps.Count * 228;

        Product product = Purchaser.Instance().ProductWithId("com.alsavio.colorbuddies.remove_ads");
        // Both remove-ads price labels show the store's localized price for the remove-ads
        // product.
        noadiosPrice.text = noadPrice.text = product.metadata.localizedPriceString;

        // The iOS remove-ads block and the restore button are hidden here.
        noAdsiOS.SetActive(false);
        restore.SetActive(false);

        if (ProductsManager.Instance.ShouldShowRemoveAds) {
            noAdsObject.SetActive(true);
            noAdsObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -y);
            y += 228;
        } else {
            noAdsObject.SetActive(false);
        }

        // The ad offer is logged only when free-coins video is available; otherwise the off block
        // takes the same slot. Neither branch moves y, since this is the last block.
        if (RewardedVideoManager.Instance.IsFCAvailable) {
            AnalyticsEvent.AdOffer (true, null, string.Empty);
            FacebookAnalyticsManager.LogRewardedAdOffered (string.Empty);
            rewardedOffObject.SetActive (false);
            rewardedObject.SetActive (true);
            rewardedObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -y);
        } else {
            rewardedObject.SetActive (false);
            rewardedOffObject.SetActive (true);
            rewardedOffObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -y);
        }

        //REAL WORLD SCREEN STUFF
        NavigationItem ni = this.GetComponent<NavigationItem>();
        RectTransform parentTransform = ni.gameObject.GetComponent<RectTransform>();
        // Visible height of the navigation item, with its vertical scale applied.
        float height = parentTransform.rect.height * parentTransform.localScale.y;

        ropesController rc = GetComponentInChildren<ropesController> ();
        // When content is taller than the screen, deltaH is half the overflow. Example: 2153 of
        // content on a 1900 screen gives (int)253 / 2 = 126.
        if (newheight > height) {
            rc.deltaH = (int)(newheight - height) / 2;
        } else {
            rc.deltaH = 0;
        }

        // Ropes and background are stretched to the content height, and the ropes are anchored
        // that high. UpdateSizeAndPosition must run after these lines so ropesController records
        // this start before Present drops the panel.
        RectTransform ropesTransform = rc.gameObject.GetComponent<RectTransform>();
        ropesTransform.sizeDelta = new Vector2 (ropesTransform.sizeDelta.x, newheight);
        RectTransform bgTransform = bg.GetComponent<RectTransform>();
        bgTransform.sizeDelta = new Vector2 (bgTransform.sizeDelta.x, newheight);
        ropesTransform.anchoredPosition = new Vector2 (bgTransform.anchoredPosition.x, newheight);
        rc.UpdateSizeAndPosition ();
        PresentRopes ();
    }

    private void PresentRopes() {
        ropesController rc = GetComponentInChildren<ropesController> ();
        rc.Present ();
    }

    // Update is called once per frame
    void Update () {

    }

    void OnDestroy() {
        Purchaser.Instance().Delegate = null;
        OffersManager.Instance.RemoveListener(this);
    }

    public void onClose() {
        SoundEffectsManager.Instance.PlayEffect (Resources.Load ("sounds/tap") as AudioClip);
        GetComponentInChildren<ropesController> ().Disapear (this, 0);
        // The screen's own background fades to transparent over half a second while the ropes
        // rise.
        this.gameObject.GetComponent<Image> ().DOColor (new Color (0, 0, 0, 0f), 0.5f);
        NavigationItem item = this.GetComponent<NavigationItem>();
        item.navigationController.WillPop();
    }

    public void onBuy(CoinProduct p) {
    }

    public void onRewardedAd() {
        // With no ad available the button does nothing and the screen stays open.
        if (RewardedVideoManager.Instance.IsAvailable ()) {
            SoundEffectsManager.Instance.PlayEffect (Resources.Load ("sounds/tap") as AudioClip);
            GetComponentInChildren<ropesController> ().Disapear (this, 1);
            this.gameObject.GetComponent<Image> ().DOColor (new Color (0, 0, 0, 0f), 0.5f);
            NavigationItem item = this.GetComponent<NavigationItem> ();
            item.navigationController.WillPop ();
        }
    }

    public void onRemoveAds() {
        SoundEffectsManager.Instance.PlayEffect (Resources.Load ("sounds/tap") as AudioClip);
        Purchaser.Instance().BuyProductID("com.alsavio.colorbuddies.remove_ads");
    }

    public void onRestore() {
        SoundEffectsManager.Instance.PlayEffect (Resources.Load ("sounds/tap") as AudioClip);
        Purchaser.Instance().RestorePurchases();
    }

    public void onAnimationComplete(int tag) {
        switch (tag) {
        case 0:
            NavigationItem item = this.GetComponent<NavigationItem>();
            item.navigationController.Pop();
            break;
        case 1: //show reward ad
            NavigationItem navigationItem = this.GetComponent<NavigationItem> ();
            navigationItem.navigationController.Pop ();
            // An empty placement name, the same one logged when the offer was shown in Start.
            RewardedVideoManager.Instance.PlayRewardedAd (string.Empty);
            break;
        }
    }        

    /// <summary>
    /// Reapplies each product to its row so the rows restyle after offers change; bics must hold at
    /// least as many rows as Products has entries.
    /// </summary>
    public void onOfferEnded() {
        List<CoinProduct> ps = ProductsManager.Instance.Products;
        for (int i = 0; i < ps.Count; i++) {
            bics[i].Product = ps[i];
        }
    }

    #region IPurchaserListener
    public void onPurchaserInitialized() {}

    /// <summary>
    /// DOComplete finishes any running tween on the widget first, so a second purchase starts its
    /// punch from full scale.
    /// </summary>
    public void onPurchaseSucces(Product p) {
        Transform cw = this.GetComponentInChildren<coinsWidgetController>().gameObject.transform;
        cw.DOComplete();
        cw.DOPunchScale(new Vector3(0.25f, 0.25f, 1f), 0.8f, 4, 1f);
    }

    public void onPurchaseFailed(Product p) {}
    #endregion
}
