using UnityEngine;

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

	public string ActiveOffer { get { return string.Empty; } }
	public int LastPurchaseIndex { get; set; }
	public int LastPurchaseSession { get; set; }
	public bool ShouldStartOffer() { return false; }
	public int OfferIndex() { return 0; }
	public string TimeToExpire() { return string.Empty; }
	public void EndOffer() {}
	public void AddListener(IOffersManagerListener l) {}
	public void RemoveListener(IOffersManagerListener l) {}
}
