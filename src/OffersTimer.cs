/*
 * A singleton that survives scene loads and schedules the end of the coin and dragon offers. Each
 * Set...Termination call queues a delayed Invoke by method name, which later calls EndOffer on the
 * matching manager.
 */
using UnityEngine;

public class OffersTimer : MonoBehaviour
{
    private static OffersTimer m_instance;        // singleton

    public static OffersTimer Instance   { get { return m_instance; } }

    void Awake()
    {
        // Whichever instance wakes last becomes Instance.
        m_instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
    }

    // Update is called once per frame
    private void Update() {}

    public void SetCoinsOfferTermination(float seconds)
    {
        // Invoke finds the method by its string name, so renaming EndCoinsOffer or EndDragonOffer
        // stops these calls from finding them.
        Invoke("EndCoinsOffer", seconds);
    }

    public void SetDragonOfferTermination(float seconds)
    {
        Invoke("EndDragonOffer", seconds);
    }

    void EndCoinsOffer()
    {
        OffersManager.Instance.EndOffer();
    }

    void EndDragonOffer()
    {
        DragonDiscountManager.Instance.EndOffer();
    }
}
