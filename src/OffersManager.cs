using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timed coin offers: a player who has not bought for a few sessions gets a cheaper variant of a bundle
/// for a day, every few sessions.
/// </summary>
public class OffersManager {
	public interface IOffersManagerListener {
		void onOfferEnded();
	}
	private static OffersManager m_instance;

	public static OffersManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new OffersManager();
			}
			return m_instance;
		}
	}

	const int SessionsBetween = 3;
	const int OfferHours = 24;

	string activeOffer;
	DateTime end;
	List<IOffersManagerListener> listeners = new List<IOffersManagerListener>();

	private OffersManager() {
		activeOffer = PlayerPrefs.GetString("coinOffer");
		end = new DateTime(long.Parse(PlayerPrefs.GetString("coinOfferEnd", "0")));
		if (activeOffer.Length > 0) {
			if (end <= DateTime.Now) {
				// It ran out while the game was closed.
				activeOffer = string.Empty;
				PlayerPrefs.SetString("coinOffer", activeOffer);
			} else if (OffersTimer.Instance != null) {
				OffersTimer.Instance.SetCoinsOfferTermination((float)(end - DateTime.Now).TotalSeconds);
			}
		}
	}

	/// <summary>
	/// The product id of the running offer, "" when none.
	/// </summary>
	public string ActiveOffer { get { return activeOffer; } }

	/// <summary>
	/// The 0-based bundle of the last purchase, -1 before any.
	/// </summary>
	public int LastPurchaseIndex {
		get { return PlayerPrefs.GetInt("lastPurchaseIndex", -1); }
		set { PlayerPrefs.SetInt("lastPurchaseIndex", value); }
	}

	public int LastPurchaseSession {
		get { return PlayerPrefs.GetInt("lastPurchaseSession"); }
		set { PlayerPrefs.SetInt("lastPurchaseSession", value); }
	}

	/// <summary>
	/// Starts an offer when none runs, the player has not bought for SessionsBetween sessions and the
	/// last offer started at least as long ago; true when it did.
	/// </summary>
	public bool ShouldStartOffer() {
		int session = UserManager.Instance.NSesions;
		if (activeOffer.Length > 0 || session - LastPurchaseSession < SessionsBetween
			|| session - PlayerPrefs.GetInt("lastOfferSession") < SessionsBetween) {
			return false;
		}
		// A player who never bought gets the first bundle, others the one after their last purchase.
		int bundle = Math.Min(LastPurchaseIndex + 2, 6);
		string id = ProductsManager.BundleIds[bundle - 1] + "a";
		if (Purchaser.Instance().ProductWithId(id) == null) {
			return false;
		}
		activeOffer = id;
		end = DateTime.Now.AddHours(OfferHours);
		PlayerPrefs.SetString("coinOffer", activeOffer);
		PlayerPrefs.SetString("coinOfferEnd", end.Ticks.ToString());
		PlayerPrefs.SetInt("lastOfferSession", session);
		OffersTimer.Instance.SetCoinsOfferTermination(OfferHours * 3600f);
		ProductsManager.Instance.LoadProducts();
		return true;
	}

	/// <summary>
	/// The 1-based bundle of the running offer, 0 when none.
	/// </summary>
	public int OfferIndex() {
		return CoinProduct.BundleOf(activeOffer);
	}

	/// <summary>
	/// "h:mm:ss" left, "" when over.
	/// </summary>
	public string TimeToExpire() {
		TimeSpan left = end - DateTime.Now;
		if (activeOffer.Length == 0 || left.Ticks <= 0) {
			return string.Empty;
		}
		return (int)left.TotalHours + ":" + left.Minutes.ToString("00") + ":" + left.Seconds.ToString("00");
	}

	public void EndOffer() {
		activeOffer = string.Empty;
		PlayerPrefs.SetString("coinOffer", activeOffer);
		ProductsManager.Instance.LoadProducts();
		foreach (IOffersManagerListener l in listeners.ToArray()) {
			l.onOfferEnded();
		}
	}

	public void AddListener(IOffersManagerListener l) {
		listeners.Add(l);
	}

	public void RemoveListener(IOffersManagerListener l) {
		listeners.Remove(l);
	}
}
