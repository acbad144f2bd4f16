/*
 * Counts minutes of play and keeps an interstitial ad preloaded. Start restores the saved total,
 * registers the singleton and schedules Tick every 60 seconds. Pausing cancels the schedule and
 * resuming restarts it with a fresh 60-second delay. Each Tick saves the new total, requests an
 * interstitial if none is ready or loading, and adds a minute since the last interstitial.
 */
using UnityEngine;

public class AdsLoader : MonoBehaviour
{
    private int totalMinutes;

    public int TotalMinutes
    {
        get
        {
            return totalMinutes;
        }

        set
        {
            totalMinutes = value;
            PlayerPrefs.SetInt("totalMinutes", totalMinutes);
        }
    }

    private static AdsLoader m_instance;
    public static AdsLoader Instance { get { return m_instance; } }

    void Start()
    {
        totalMinutes = PlayerPrefs.GetInt("totalMinutes");

        m_instance = this;

        InvokeRepeating("Tick", 60, 60); //1min -> 60sec
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // CancelInvoke with no arguments stops every pending invoke on this component, so any
            // partial minute before the pause is dropped.
            CancelInvoke();
        }
        else
        {
            InvokeRepeating("Tick", 60, 60);
        }
    }

    void Tick()
    {
        TotalMinutes += 1;

        if (!(IronSource.Agent.isInterstitialReady() || InterstitialsManager.Instance.isLoadingInterstitial))
        {
            InterstitialsManager.Instance.isLoadingInterstitial = true;
            IronSource.Agent.loadInterstitial();
        }

        InterstitialsManager.Instance.MinutesFromLastInterstitial = InterstitialsManager.Instance.MinutesFromLastInterstitial + 1;
    }
}
