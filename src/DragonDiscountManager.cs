using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timed discount on dragon powers. When created, it starts one for DragonDiscountMinutes once
/// DragonDiscountEverySessions sessions have passed since the last one started. The end time is
/// saved, and OffersTimer is asked to end a running discount on time.
/// </summary>
public class DragonDiscountManager {
	public interface IDragonOffersListener {
		void onDragonOfferEnded();
	}
	private static DragonDiscountManager m_instance;

	public static DragonDiscountManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new DragonDiscountManager();
			}
			return m_instance;
		}
	}

	const string kOfferEnd = "dragonOfferEnd";
	const string kOfferSession = "dragonOfferSession";

	private DateTime offerEnd;
	private List<IDragonOffersListener> listeners = new List<IDragonOffersListener>();

	public DragonDiscountManager() {
		offerEnd = new DateTime(long.Parse(PlayerPrefs.GetString(kOfferEnd, "0")));
		int session = UserManager.Instance.NSesions;
		if (session - PlayerPrefs.GetInt(kOfferSession, 0) >= RemoteSettingsManager.Instance.GetInt("DragonDiscountEverySessions")) {
			PlayerPrefs.SetInt(kOfferSession, session);
			SetEnd(DateTime.Now.AddMinutes(RemoteSettingsManager.Instance.GetInt("DragonDiscountMinutes")));
		}
		if (ActiveOffer) {
			OffersTimer.Instance.SetDragonOfferTermination((float)(offerEnd - DateTime.Now).TotalSeconds);
		}
	}

	void SetEnd(DateTime t) {
		offerEnd = t;
		PlayerPrefs.SetString(kOfferEnd, t.Ticks.ToString());
	}

	public bool ActiveOffer { get { return DateTime.Now < offerEnd; } }

	/// <summary>
	/// "h:mm:ss" left, or "" when the discount is over.
	/// </summary>
	public string TimeToExpire() {
		if (!ActiveOffer) return string.Empty;
		TimeSpan left = offerEnd - DateTime.Now;
		return string.Format("{0}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
	}

	public void EndOffer() {
		SetEnd(DateTime.MinValue);
		foreach (IDragonOffersListener l in listeners.ToArray()) {
			l.onDragonOfferEnded();
		}
	}

	public void AddListener(IDragonOffersListener l) { listeners.Add(l); }
	public void RemoveListener(IDragonOffersListener l) { listeners.Remove(l); }
}
