/*
 * Runs the menu's opening popups in a chain: a Sony gift popup, then a coin offer, then a special
 * campaign popup, each pushed onto the NavigationController on this object. A step that is skipped
 * calls the next step directly. A step that shows a popup waits for that popup to call back
 * through its listener interface. The isShowingPopup flag is set when the chain starts and cleared
 * once the coin-offer step ends, so a campaign that reports ready before then is ignored.
 */
using UnityEngine;



public class MenuPopupsController : MonoBehaviour, CampainsManager.ICampainsManagerListener, coinOffersController.ICoinOffersPopupListener, sonypopcontroller.ISonyPopupListener
{
  public GameObject dailyBonuspopup;
  public GameObject coinsOfferPopup;
  public GameObject specialOffersPopup;
  public GameObject sonyPopup;
  public bool isShowingPopup = false;
	private void Start()
	{
        // Starts the chain a tenth of a second later, not inside Start itself.
        this.Invoke("StartShowingPopups", 0.1F);

    
	}

    private void StartShowingPopups()
    {
        this.isShowingPopup = true;
        // Lowercase substrings to look for in the device model; any one match counts, e.g. a model
        // containing "xperia".
        string[] sonymodels = new string[]{
            "sony",
            "xperia",
            "bravia",
            "ericcson",
            "c661",
            "c5503",
            "st21i",
            "st23i",
            "st26i",
            "sgp312",
        };

        bool isSonyPhone = false;
        foreach (string s in sonymodels)
        {
            // The model is lowercased so it can match the lowercase entries whatever its casing.
            if (SystemInfo.deviceModel.ToLowerInvariant().Contains(s))
            {
                isSonyPhone = true;
                break;
            }
        }

        //Show the Sony Popup if we're on a sony phone and have not claimed the gift
        if (!UserManager.Instance.HasReceivedSonyGift && isSonyPhone)
        {
            var navigationController = GetComponent<NavigationController>();
            GameObject sPopup = Instantiate(this.sonyPopup);
            sPopup.GetComponent<sonypopcontroller>().Listener = this;
            navigationController.Push(sPopup);
        } else
        {
            // With no Sony popup, the chain goes straight to the offer step, as if the popup had
            // been closed.
            this.onSonyClosed();
        }
    }

    public void onSonyClosed()
    {
        // From here on CampainsManager can call CampaignisReadyToShow; OnDestroy removes this
        // listener again.
        CampainsManager.Instance.Listener = this;

        if (OffersManager.Instance.ShouldStartOffer())
        {
            int ind = OffersManager.Instance.OfferIndex();
            // The offer index is one-based; zero or less shows no offer and goes on to the campaign
            // step.
            if (ind > 0)
            {
                
                // One-based index, so an index of 1 takes Products[0].
                CoinProduct product = ProductsManager.Instance.Products[ind - 1];
                var navigationController = GetComponent<NavigationController>();
                GameObject o = Instantiate(this.coinsOfferPopup);

                coinOffersController cpc = o.GetComponent<coinOffersController>();
                cpc.Product = product;
                cpc.Listener = this;
                navigationController.Push(o);

            }
            else
            {
                this.onCoinOffersPopupClosed();
            }
        }
        else
        {
            this.onCoinOffersPopupClosed();
        }
    }

    private void Update()
	{
	}

  public void OnDestroy()
  {
    CampainsManager.Instance.Listener = null;
  }

  public void onCoinOffersPopupClosed()
  {
    // Cleared before the campaign check, so later CampaignisReadyToShow calls are no longer
    // ignored.
    this.isShowingPopup = false;
    if(CampainsManager.Instance.shouldShowCampaign())
    {
      this.ShowSpecialPopup();
    }
  }

  public void CampaignisReadyToShow()
  {
    // Skips the campaign while an earlier popup in the chain may still be open.
    if (this.isShowingPopup)
      return;
    this.ShowSpecialPopup();
  }

  public void ShowSpecialPopup()
  {
    var navigationController = GetComponent<NavigationController>();
    GameObject o = Instantiate(this.specialOffersPopup);
    navigationController.Push(o);
  }
}
