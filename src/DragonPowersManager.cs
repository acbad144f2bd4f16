using UnityEngine;

public class DragonPowersManager {
	public interface IDragonPowersChangedListener {
		void onPowerUpChanged(int index);
	}
	private static DragonPowersManager m_instance;

	public static DragonPowersManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new DragonPowersManager();
			}
			return m_instance;
		}
	}

	public int CurrentPower(int index) { return 0; }
	public void AddPower(int index, int count) {}
	public void RemovePower(int index) {}
	public JSONObject GetState() { return new JSONObject(JSONObject.Type.ARRAY); }
	public void AddListener(IDragonPowersChangedListener l) {}
	public void RemoveListener(IDragonPowersChangedListener l) {}
}
