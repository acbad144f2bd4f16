/*
 * Startup splash screen. It leaves fullscreen mode, sets up attribution tracking, and touches
 * several singletons so they are created and load their data. It also records a session, sends
 * pending items, and starts IronSource with an app id from remote settings chosen per platform. It
 * then starts purchasing, bumps the rating counter, seeds two PlayerPrefs flags, and loads the
 * main menu after 7.5 seconds. Pause events are passed on to IronSource.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashController : MonoBehaviour
{
    void Awake()
    {
        Screen.fullScreen = false;
    }

    void Start()
    {
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("YOUR_APP_ID");
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");

        var tadata = Resources.Load<TextAsset>("texts/japanese");
        var remSettingsManager = RemoteSettingsManager.Instance;
        var user = UserManager.Instance.UserId;
        AchievementsManager.Instance.CheckSessionAchievment();
        PendingsManager.Instance.AddPendingSession();
        PendingsManager.Instance.SendPendings("all");
        var load = GameManager.Instance; // to trigger load savedata
        LeaderboardManager.Instance.Refetch();

        // On platforms other than Android and iOS, such as the editor, the app id stays empty.
        string appId = string.Empty;

        if (Application.platform == RuntimePlatform.Android)
        {
            appId = RemoteSettingsManager.Instance.GetString("IronsourceAndroidID");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            appId = RemoteSettingsManager.Instance.GetString("IronsourceIosID");
        }

        IronSource.Agent.init(appId, new string[] { IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.INTERSTITIAL });
        IronSource.Agent.shouldTrackNetworkState(true);

        Purchaser.Instance().InitializePurchasing();

        RatingManager.Instance.Increase();

        // The flags are set to 0 only when absent, so values saved earlier are kept.
        if (!PlayerPrefs.HasKey("tntShown"))
        {
            PlayerPrefs.SetInt("tntShown", 0);
        }

        if (!PlayerPrefs.HasKey("colorizerShown"))
        {
            PlayerPrefs.SetInt("colorizerShown", 0);
        }

        // The main menu loads after a fixed delay, whether or not the initialization calls above
        // have finished.
        Invoke("Continue", 7.5f);
    }

    void Update()
    {
    }

    public void Continue()
    {
        SceneManager.LoadScene("mainMenuScene");
    }

    void OnApplicationPause(bool isPaused)
    {
        IronSource.Agent.onApplicationPause(isPaused);
    }
}
