using UnityEngine;

/// <summary>
/// The game's settings: the defaults shipped in Resources/settings (a flat JSON object).
/// Arrays are returned as fresh copies, so callers may write into them.
/// </summary>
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

	private JSONObject settings;

	public RemoteSettingsManager() {
		settings = new JSONObject(Resources.Load<TextAsset>("settings").text);
	}

	public int GetInt(string key) { return (int)settings[key].i; }
	public string GetString(string key) { return settings[key].str; }
	public int[] GetInts(string key) { return Ints(settings[key]); }

	public int[] nCoinsOfPurchases { get { return GetInts("nCoinsOfPurchases"); } }
	public int[] startItemsNumbers { get { return GetInts("startItemsNumbers"); } }
	public int[] startItemsPrices { get { return GetInts("startItemsPrices"); } }

	/// <summary>
	/// [0],[1] normal prices of the two packs, [2],[3] pack counts, [4],[5] discounted prices.
	/// </summary>
	public int[] DragonPowerSellInfo(int index) { return Ints(settings["DragonPowerSellInfo"][index]); }

	static int[] Ints(JSONObject array) {
		int[] r = new int[array.Count];
		for (int i = 0; i < r.Length; i++) {
			r[i] = (int)array[i].i;
		}
		return r;
	}
}
