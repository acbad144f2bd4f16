using UnityEngine;

namespace Assets.Code.BackendManagers {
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

		public int CurrentCoins { get { return 0; } }
		public int CurrentBalance { get { return 0; } }
		public void AddCoins(int n) {}
		public void RemoveCoins(int n) {}
		public void AddUncommited(int n) {}
		public void ClearUncommited() {}
		public void AddListener(iCoinsManagerListener l) {}
		public void RemoveListener(iCoinsManagerListener l) {}
	}
}
