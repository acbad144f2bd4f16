/*
 * Drives the map screen. Start registers for login changes and sets the Facebook button, then
 * either lets InterstitialsManager try an ad or schedules AfterInterstitial, which sets the music,
 * moves the dragon and clears mapFromGame. A popup chain runs daily bonus, then rating, then a
 * timed rewarded-ads offer, each pushed onto the popupCanvas NavigationController. OpenChest
 * grants one of six chest prizes and plays an intro tween, and Continue is scheduled to play the
 * matching outro; the other handlers play a tap sound and open scenes or popups.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics.Experimental;
using Facebook.Unity;
using Assets.Code.BackendManagers;

public class mapSceneController : MonoBehaviour, dailyBonusPopController.IDaylybonuspopupListener, IUserLogedInStateChangedListener {

    public Canvas popupCanvas;

    public GameObject pregamePopup;
    public GameObject ratingPopup;
    public GameObject dragonsShopPopup;
    public GameObject specialAdsOfferPopup;
    public GameObject tokensAdsPopup;

    public GameObject mapList;
    public GameObject chestPrize;
    public GameObject black;
    public GameObject prize;
    public GameObject ray1;
    public GameObject ray2;
    public GameObject won_sprite;
    public Sprite coins_sprite;
    public Sprite dragon_sprite;
    public Sprite lives_sprite;
    public Sprite dragon_sprite0;

    public Text lbl_number;
    public Text lbl_number2;
    public Text lbl_fbcoins;

    public GameObject btn_fb;
    public GameObject dailyBonuspopup;

    void Start(){

        // Paired with RemoveListener in OnDestroy, so a destroyed controller is not called back.
        UserManager.Instance.AddListener (this);

        // Only facebook login by now
        if (FB.IsLoggedIn) {
            btn_fb.SetActive (false);
        }

        lbl_fbcoins.text = RemoteSettingsManager.Instance.GetInt("LoginRewardCoins").ToString();

        RewardedVideoManager.Instance.gamecontroller = null;

        // mapFromGame is read here and again in AfterInterstitial, and is cleared only at the end
        // of AfterInterstitial.
        if (GameManager.Instance.mapFromGame) {
            // When this call returns true, AfterInterstitial is not scheduled here.
            if (!InterstitialsManager.Instance.TryToShowInterstitial(this)) {
                // Invoked by name, so renaming AfterInterstitial breaks this call.
                Invoke("AfterInterstitial", 0.1f);
            }
        }
        else {
            Invoke("AfterInterstitial", 0.1f);    
        }
    }

    private void OnDestroy() {

        UserManager.Instance.RemoveListener (this);

    }

    public void AfterInterstitial() {

        if (GameManager.Instance.mapFromGame) {
            MusicManager.Instance.SetMusicImediatelly("ColorBuddies/ColorBuddiesTheme");
        }
        MusicManager.Instance.Restart();

        mapList.GetComponent<mapListController>().MoveDragon(this);
        // Cleared only after the music choice above has read it.
        GameManager.Instance.mapFromGame = false;
    }

    public void CheckDailyBonus() {
        DailyBonusManager dbm = new DailyBonusManager();
        // With a bonus available, the popup gets this controller as its listener so the chain can
        // continue through onDailyBonusPopupClosed; without one, the chain continues at once.
        if (dbm.Check()) {
            NavigationController c_n = popupCanvas.GetComponent<NavigationController>();
            GameObject t_popup = Instantiate(dailyBonuspopup);
            dailyBonusPopController dbpop = t_popup.GetComponent<dailyBonusPopController>();
            dbpop.setIndex(dbm.GetProgress());
            dbpop.Listener = this;
            c_n.Push(t_popup);
        }else{
            onDailyBonusPopupClosed();
        }
    }

    public void onDailyBonusPopupClosed () {
        // The rating prompt comes first; the special offer is tried only when no rating is shown,
        // and its check has side effects, which is why it sits in the condition with an empty
        // body.
        if (RatingManager.Instance.ShouldShow()) {
            ShowRating();
        }else if (ShowSpecialAdsOffer()) {
            
        }

    }

    /// <summary>
    /// Returns true and schedules the offer when enough play minutes have passed since it was last
    /// shown and a rewarded video is available. Players with fewer than SpecialRewardedCoinsScale
    /// coins use SpecialRewardedMinutes0, others use SpecialRewardedMinutes1. Example: scale 500,
    /// 300 coins, Minutes0 = 30, last shown at 100, total 125: 25 &lt; 30, so false; at total 130
    /// it stores 130 and shows the popup one second later.
    /// </summary>
    bool ShowSpecialAdsOffer() {

        int rewardedcoinscale = RemoteSettingsManager.Instance.GetInt("SpecialRewardedCoinsScale");
        int minutes = CoinsManager.Instance.CurrentCoins < rewardedcoinscale
            ? RemoteSettingsManager.Instance.GetInt("SpecialRewardedMinutes0")
            : RemoteSettingsManager.Instance.GetInt("SpecialRewardedMinutes1");

        // Defaults to 0 if the offer was never shown, so the first check compares the total
        // minutes directly.
        int lastShown = PlayerPrefs.GetInt("SpecialOfferLastShown", 0);

        int totalMinutes = AdsLoader.Instance.TotalMinutes;

        var ads_avbailable = RewardedVideoManager.Instance.IsAvailable();
        if (((totalMinutes - lastShown >= minutes) && ads_avbailable))  {
            // Stored only when the offer is actually scheduled, so an unavailable ad does not
            // restart the wait.
            PlayerPrefs.SetInt("SpecialOfferLastShown", totalMinutes);
            Invoke("ShowSpecialOffer", 1);
            return true;
        }
        else {
            return false;
        }
    }

    void ShowSpecialOffer () {
        NavigationController c_n = popupCanvas.GetComponent<NavigationController>();
        GameObject popup = Instantiate(specialAdsOfferPopup);
        c_n.Push(popup, true);

    }

    void ShowRating() {
        NavigationController c_n = popupCanvas.GetComponent<NavigationController>();
        GameObject t_popup = Instantiate(ratingPopup);
        c_n.Push(t_popup, true);
    }


    void OnApplicationPause(bool isPaused) {
        // Forwards pause and resume to the IronSource ad SDK.
        IronSource.Agent.onApplicationPause(isPaused);
    }

    void Update() {
        // GetKeyDown is true on the press's first frame only, so onBack runs once a press.
        if ((Application.platform == RuntimePlatform.Android) && Input.GetKeyDown(KeyCode.Escape)) {
            onBack();
        }
    }

    public void onBack() {
        SoundEffectsManager.Instance.PlayEffect(Resources.Load<AudioClip>("sounds/tap"));
        SceneManager.LoadScene("mainMenuScene");
    }

    public void onWheel() {
        SoundEffectsManager.Instance.PlayEffect(Resources.Load<AudioClip>("sounds/tap"));

        // Two tokens are needed to enter the wheel; none are spent here.
        if (TockensManager.Instance.CurrentTockens >= 2) {

            SceneManager.LoadScene("wheelOfFortune");

        } else if (TockensManager.Instance.CanGetRewardedToken()) {

            // With fewer tokens, the ads popup opens only if a rewarded token can be earned;
            // otherwise the tap does nothing beyond the sound.
            NavigationController c_n = popupCanvas.GetComponent<NavigationController>();
            GameObject popup = Instantiate(tokensAdsPopup);
            c_n.Push(popup);

        }
    }

    public void onDragons() {
        SoundEffectsManager.Instance.PlayEffect(Resources.Load<AudioClip>("sounds/tap"));
        NavigationController c_n = popupCanvas.GetComponent<NavigationController>();
        GameObject popup = Instantiate(dragonsShopPopup);
        c_n.Push(popup, true);
    }

    public GameObject CloudsPrefab;
    private GameObject clouds;

    public void ShowClouds(){

        // The clouds are parented to the popup canvas and scaled up 300 times; the field keeps
        // only the latest instance.
        clouds = GameObject.Instantiate (CloudsPrefab, popupCanvas.transform);
        clouds.transform.localScale = new Vector3 (300, 300, 300);

        NavigationController c_n = popupCanvas.GetComponent<NavigationController>();
        GameObject t_popup = Instantiate(pregamePopup);
        pregamePopupController pregamepop = t_popup.GetComponent<pregamePopupController>();
        pregamepop.mapController = this;
        c_n.Push(t_popup, false);
    }

    public void HideClouds(){
        
        // Null when ShowClouds has not run; the out animation is queued after any clip that is
        // playing, and the clouds object is not destroyed here.
        if (clouds != null) 
        {
            Animation anim_clouds = clouds.GetComponent<Animation>();

            anim_clouds.PlayQueued("CloudsAnimationOut");

        }

    }




    public void OpenChest(int giftindex){

        // giftindex is zero-based, and cases 1 to 6 pick the prize: giftindex 4 gives case 5, 20
        // coins. Any other value grants nothing and changes no sprite or label, but the animation
        // below still plays.
        int index_prize = (giftindex + 1);

        switch (index_prize)
        {
            // Each case logs to Unity Analytics and to Facebook analytics, then grants the prize;
            // lbl_number shows a count and lbl_number2 a duration, and each case fills one and
            // clears the other, or clears both for dragon powers.
            case 1:
            AnalyticsEvent.ItemAcquired (AcquisitionType.Soft, "chest", 10, "coins", null, null, null, null);
            FacebookAnalyticsManager.LogItemAquired("coins"  ,"chest", 10);

                won_sprite.GetComponent<Image>().sprite = coins_sprite;
                lbl_number.text = "10";
                lbl_number2.text = string.Empty;
                CoinsManager.Instance.AddCoins(10);
                break;

        // Cases 2 and 4 give the same prize: 60 immunity minutes, shown as "1h".
        case 2:
            AnalyticsEvent.ItemAcquired (AcquisitionType.Soft, "chest", 60, "immunity", null, null, null, null);
            FacebookAnalyticsManager.LogItemAquired("immunity"  ,"chest", 60);
                won_sprite.GetComponent<Image>().sprite = lives_sprite;
                lbl_number2.text = "1h";
                lbl_number.text = string.Empty;
                livesManager.Instance.MakeImmune(60);
                break;

        case 3:

            AnalyticsEvent.ItemAcquired (AcquisitionType.Soft, "chest", 1, "DP4", null, null, null, null);
            FacebookAnalyticsManager.LogItemAquired("DP4"  ,"chest", 1);

                won_sprite.GetComponent<Image>().sprite = dragon_sprite;
                lbl_number.text = string.Empty;
                lbl_number2.text = string.Empty;
                DragonPowersManager.Instance.AddPower(4 , 1);
                break;

        case 4:

            AnalyticsEvent.ItemAcquired (AcquisitionType.Soft, "chest", 60, "immunity", null, null, null, null);
            FacebookAnalyticsManager.LogItemAquired("immunity"  ,"chest", 60);

                won_sprite.GetComponent<Image>().sprite = lives_sprite;
                lbl_number2.text = "1h";
                lbl_number.text = string.Empty;
                livesManager.Instance.MakeImmune(60);
                break;


            case 5:

            AnalyticsEvent.ItemAcquired (AcquisitionType.Soft, "chest", 20, "coins", null, null, null, null);
            FacebookAnalyticsManager.LogItemAquired("coins"  ,"chest", 20);
            
                won_sprite.GetComponent<Image>().sprite = coins_sprite;
                lbl_number.text = "20";
                lbl_number2.text = string.Empty;
                CoinsManager.Instance.AddCoins(20);
                break;

        case 6:

            AnalyticsEvent.ItemAcquired (AcquisitionType.Soft, "chest", 1, "DP1", null, null, null, null);
            FacebookAnalyticsManager.LogItemAquired("DP1"  , "chest", 1);
            
                won_sprite.GetComponent<Image>().sprite = dragon_sprite0;
                lbl_number.text = string.Empty;
                lbl_number2.text = string.Empty;
                DragonPowersManager.Instance.AddPower(0, 1);
                break;

        default:
                break;
        }

        SoundEffectsManager.Instance.PlayEffect(Resources.Load<AudioClip>("sounds/ColorBuddies/PowerUpAppears"));

        Sequence seq_intro = DOTween.Sequence();

        // The overlay and prize are activated before tweening; returnToNormality deactivates them
        // after the outro.
        black.SetActive(true);
        prize.SetActive(true);
               
        // The overlay fades to 80 percent alpha in 0.2 s; then the prize grows, with the rays and
        // sprite joined to it, for another 0.2 s, so IntroOk runs about 0.4 s in.
        seq_intro.Append(black.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0.8f), 0.2f));
        seq_intro.Append(prize.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f));
        seq_intro.Join(ray1.transform.DOScale(Vector3.one, 0.2f));
        seq_intro.Join(ray2.transform.DOScale(new Vector3(0.8f, 0.8f, 1), 0.2f));
        seq_intro.Join(won_sprite.transform.DOScale(new Vector3(1.6f, 1.6f, 1.6f), 0.2f));

        seq_intro.OnComplete(delegate ()
        {
            IntroOk();
        });


        // Scheduled by name and by time alone, so Continue starts 2 s after this call, whenever
        // the intro finishes.
        Invoke("Continue", 2f);
    }

    void IntroOk() {
        prize.GetComponent<Animator>().enabled = true;
    }

    public void Continue(){
        prize.GetComponent<Animator>().enabled = false;
            
        Sequence seq_end = DOTween.Sequence();
        seq_end.Append(black.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 0.2f));
        // Shrinking everything to zero scale leaves the objects ready for the next intro to grow
        // them again.
        seq_end.Append(prize.transform.DOScale(Vector3.zero, 0.2f));
        seq_end.Join(ray1.transform.DOScale(Vector3.zero, 0.2f));
        seq_end.Join(ray2.transform.DOScale(Vector3.zero, 0.2f));
        seq_end.Join(won_sprite.transform.DOScale(Vector3.zero, 0.2f));
        seq_end.OnComplete(delegate ()
        {
            returnToNormality();
        });

    }

    void returnToNormality() {
        black.SetActive(false);
        prize.SetActive(false);
    }


    public void onLeaderboard() {
        SoundEffectsManager.Instance.PlayEffect(Resources.Load<AudioClip>("sounds/tap"));
        // Set before loading, so the leaderboard scene knows which scene to return to.
        GameManager.Instance.sceneToReturn = "mapScene";
        SceneManager.LoadScene("leaderboardScene");
    }


    #region LogIn
    public void onLogedInStateChanged() {
        btn_fb.SetActive(!FB.IsLoggedIn);
    }


    public void onFBLogin () {
        SoundEffectsManager.Instance.PlayEffect(Resources.Load<AudioClip>("sounds/tap"));
        UserManager.Instance.FBLogin ();
    }
    #endregion
}
