using UnityEngine;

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

	public bool ActiveOffer { get { return false; } }
	public string TimeToExpire() { return string.Empty; }
	public void EndOffer() {}
	public void AddListener(IDragonOffersListener l) {}
	public void RemoveListener(IDragonOffersListener l) {}
}
