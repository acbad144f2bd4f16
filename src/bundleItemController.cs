/*
 * Drives one row of the coin shop. Assigning Product restyles the row from the product's flags,
 * picks an icon and title from a digit in the store id, and fills the price and description.
 * Coin-offer products also start a once-per-second timer that shows OffersManager's time to
 * expiry. onClick logs a store click and starts the purchase through Purchaser. The shop sets
 * Product when it creates the row and again when an offer ends, so the setter sets visibility and
 * text for most widgets each time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics.Experimental;
using UnityEngine.Purchasing;

public class bundleItemController : MonoBehaviour {
    public Text lbl_unlimited;
    public Image icon;
    public Text lbl_description;
    public Image unlimitted;
    public Image xtra;
    public Text lbl_extra;

    public Image price;
    public Text lbl_price;
    public Text lbl_expires;

    public Image vw_coinoffer;
    public Image img_x;
    public Image img_xline;

    public Sprite[] buttons;
    public Sprite[] bgbuttons;
    public Sprite[] icons;

	// Use this for initialization
	void Start () {
        lbl_unlimited.text = LocalizationManager.GetString ("unlimitedlives");
    }
    
    // Update is called once per frame
    void Update () {
	
	}

    /// <summary>
    /// Backing field for Product; onClick reads its store id and localized title.
    /// </summary>
    private CoinProduct product;

    public CoinProduct Product {
        get { 
            return this.product; 
        }
        set {            
            // Titles share the index ncase with icons, so entry i here pairs with icon i; a title
            // may contain "#", which is replaced with the coin count.
            List<string> titles = new List<string>();
            titles.Add(LocalizationManager.GetString("stack"));
            titles.Add(LocalizationManager.GetString("bundle"));
            titles.Add(LocalizationManager.GetString("pile"));
            titles.Add(LocalizationManager.GetString("chestcoins"));
            titles.Add(LocalizationManager.GetString("vault"));
            titles.Add(LocalizationManager.GetString("mountain"));

            this.product = value;
            // The default sprite is overridden first for popular and then for best deal or coin
            // offer, so a product flagged both popular and best deal ends up with the third
            // sprite.
            price.sprite = buttons[0];
            if (product.IsPopular) {
                price.sprite = buttons[1];
                xtra.sprite = bgbuttons[1];
            }
            if (product.IsBestDeal || product.IsCoinOffer) {
                price.sprite = buttons[2];
                xtra.sprite = bgbuttons[2];
            }
            // ncase becomes the smallest digit from 1 to 6 that appears anywhere in the store id.
            // Example: an id containing "3" and no 1 or 2 gives 3, which is index 2 after the
            // decrement. An id with none of these digits gives 0, then -1, which is clamped to 0.
            int ncase = 0;
            for (int i = 1; i <= 6; i++) {
                if (product.InAppProduct.definition.id.Contains (i.ToString ())) {
                    ncase = i;
                    break;
                }
            }
            ncase--; // right index
            // ncase is at most 5 here, so the upper clamp only matters when icons holds fewer than
            // six sprites, and titles then uses the same clamped index.
            if (ncase >= icons.Length) ncase = icons.Length - 1;
            if (ncase < 0) ncase = 0;

            icon.sprite = icons [ncase];            
                                                
            lbl_price.text = product.PriceString;
            lbl_description.text = titles [ncase].Replace("#",this.product.NCoins.ToString());            
            // Products that give lives top-align the description, next to the unlimited-lives
            // badge switched on below.
            lbl_description.alignment = this.product.GivesLives ? TextAnchor.UpperCenter : TextAnchor.MiddleCenter;
            unlimitted.gameObject.SetActive (this.product.GivesLives);
            // The extra ribbon shows for any of the three flags; its text is chosen further down.
            xtra.gameObject.SetActive (this.product.IsBestDeal || this.product.IsPopular || this.product.IsCoinOffer);
            vw_coinoffer.gameObject.SetActive(this.product.IsCoinOffer);
            // img_x may be absent from the prefab. It is hidden here and turned back on only for
            // the one coin-offer id checked below.
            if (img_x != null) {
                img_x.gameObject.SetActive (false);
            }

            if (this.product.IsCoinOffer) {
                // For this one id, the ribbon shows the localized offer word and the description
                // puts the original price inline with the coin count, with no strike line. Other
                // coin offers show the original price in the ribbon with the strike line image.
                if (this.product.InAppProduct.definition.id == "com.alsavio.colorbuddies.c1a") {
                    lbl_extra.text = LocalizationManager.GetString ("offer");
                    if (img_x != null) {
                        img_x.gameObject.SetActive (true);
                    }
                    lbl_description.text = this.product.OriginalPriceString + "  " + LocalizationManager.GetString ("ncoins").Replace ("#", this.product.NCoins.ToString ());
                    img_xline.gameObject.SetActive (false);
                    lbl_description.alignment = TextAnchor.MiddleCenter;
                } else {
                    lbl_extra.text = this.product.OriginalPriceString;
                    img_xline.gameObject.SetActive (true);
                    lbl_description.alignment = this.product.GivesLives ? TextAnchor.UpperCenter : TextAnchor.MiddleCenter;
                }
                // Starts at once and repeats every second while this component lives.
                InvokeRepeating ("UpdateOffersTimer", 0f, 1f);
            } else {
                // A product with none of the flags leaves lbl_extra's text as it was; only the
                // xtra ribbon is hidden, above.
                if (this.product.IsPopular) {
                    lbl_extra.text = LocalizationManager.GetString ("popular");
                } else if (this.product.IsBestDeal) {
                    lbl_extra.text = LocalizationManager.GetString ("topdeal");
                }
            }
        }
    }

    /// <summary>
    /// An empty string from TimeToExpire is taken as the offer having run out, so the localized
    /// expired text is shown instead.
    /// </summary>
    private void UpdateOffersTimer() {
        string t = OffersManager.Instance.TimeToExpire();
        if (t != string.Empty) {
            lbl_expires.text = t;
        } else {
            lbl_expires.text = LocalizationManager.GetString ("expired");
        }
    }

	public void onClick() {
        SoundEffectsManager.Instance.PlayEffect (Resources.Load ("sounds/tap") as AudioClip);
        // Analytics gets the store id and localized title before the purchase request is made.
        AnalyticsEvent.StoreItemClick (StoreType.Premium, product.InAppProduct.definition.id, product.InAppProduct.metadata.localizedTitle);
        Purchaser.Instance ().BuyProductID (product.InAppProduct.definition.id);
    }
}
