using UnityEngine;

public class CampainsManager {
	public interface ICampainsManagerListener {
		void CampaignisReadyToShow();
	}
	private static CampainsManager m_instance;

	public static CampainsManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new CampainsManager();
			}
			return m_instance;
		}
	}

	public ICampainsManagerListener Listener { get; set; }
	public bool shouldShowCampaign() { return false; }
}
