using UnityEngine;

public class RemoteSettingsManager {
	private static RemoteSettingsManager m_instance;

	public static RemoteSettingsManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new RemoteSettingsManager();
			}
			return m_instance;
		}
	}

	public int GetInt(string key) { return 0; }
	public string GetString(string key) { return string.Empty; }
	public int[] nCoinsOfPurchases { get { return new int[6]; } }
	public int[] startItemsNumbers { get { return new int[3]; } }
	public int[] startItemsPrices { get { return new int[3]; } }
	public int[] DragonPowerSellInfo(int index) { return new int[6]; }
}
