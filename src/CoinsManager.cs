using System.Collections.Generic;
using UnityEngine;

namespace Assets.Code.BackendManagers {
	/// <summary>
	/// The coin balance, saved on every change. Pre-game boosts reserve coins (uncommited) without
	/// spending them: CurrentBalance is what is left after the reservation.
	/// </summary>
	public class CoinsManager {
		private static CoinsManager m_instance;

		public static CoinsManager Instance {
			get {
				if (m_instance == null) {
					m_instance = new CoinsManager();
				}
				return m_instance;
			}
		}

		const string kCoins = "coins";
		private int coins;
		private int uncommited;
		private List<iCoinsManagerListener> listeners = new List<iCoinsManagerListener>();

		public CoinsManager() {
			coins = PlayerPrefs.GetInt(kCoins, RemoteSettingsManager.Instance.GetInt("InitialCoins"));
		}

		public int CurrentCoins { get { return coins; } }
		public int CurrentBalance { get { return coins - uncommited; } }

		public void AddCoins(int n) {
			coins += n;
			PlayerPrefs.SetInt(kCoins, coins);
			Notify();
		}

		public void RemoveCoins(int n) {
			AddCoins(-n);
		}

		/// <summary>
		/// Reserves n coins; a negative n releases them.
		/// </summary>
		public void AddUncommited(int n) {
			uncommited += n;
			Notify();
		}

		public void ClearUncommited() {
			uncommited = 0;
			Notify();
		}

		public void AddListener(iCoinsManagerListener l) { listeners.Add(l); }
		public void RemoveListener(iCoinsManagerListener l) { listeners.Remove(l); }

		void Notify() {
			foreach (iCoinsManagerListener l in listeners.ToArray()) {
				l.onCoinsChanged();
			}
		}
	}
}
