/*
 * Keeps the count of each of the five dragon powers only in PlayerPrefs, under "dragonPower" plus
 * the index, so every read goes to storage and nothing is cached. AddPower writes the new count
 * and then tells every listener which index changed. RemovePower spends one only while the count
 * is positive, but AddPower accepts any count, including a negative one. GetState turns the five
 * counts into a JSON array, for example [3,0,1,0,2].
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts of the five dragon powers (index 0..4), saved on every change.
/// </summary>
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

	const int kPowers = 5;
	const string kPower = "dragonPower";
	private List<IDragonPowersChangedListener> listeners = new List<IDragonPowersChangedListener>();

	public int CurrentPower(int index) { return PlayerPrefs.GetInt(kPower + index, 0); }

	public void AddPower(int index, int count) {
		// Index 2 reads and writes the key "dragonPower2"; an index with no saved key starts from
		// 0.
		PlayerPrefs.SetInt(kPower + index, CurrentPower(index) + count);
		Notify(index);
	}

	/// <summary>
	/// Uses one power; nothing happens when there is none left.
	/// </summary>
	public void RemovePower(int index) {
		if (CurrentPower(index) > 0) {
			AddPower(index, -1);
		}
	}

	public JSONObject GetState() {
		JSONObject state = new JSONObject(JSONObject.Type.ARRAY);
		for (int i = 0; i < kPowers; i++) {
			// Each count is turned into text and parsed back as a JSON number.
			state.Add(new JSONObject(CurrentPower(i).ToString()));
		}
		return state;
	}

	public void AddListener(IDragonPowersChangedListener l) { listeners.Add(l); }
	public void RemoveListener(IDragonPowersChangedListener l) { listeners.Remove(l); }

	void Notify(int index) {
		// The loop runs over a copy, so a listener can add or remove listeners while being
		// notified.
		foreach (IDragonPowersChangedListener l in listeners.ToArray()) {
			l.onPowerUpChanged(index);
		}
	}
}
