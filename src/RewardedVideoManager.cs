using UnityEngine;

namespace Assets.Code.BackendManagers {
	public class RewardedVideoManager {
		public interface IRewardedVideoManagerListener {
			void onAdFinished();
		}
		private static RewardedVideoManager m_instance;

		public static RewardedVideoManager Instance {
			get {
				if (m_instance == null) {
					m_instance = new RewardedVideoManager();
				}
				return m_instance;
			}
		}

		public GameController gamecontroller { get; set; }
		public IRewardedVideoManagerListener Listener { get; set; }
		public bool IsFCAvailable { get { return false; } }
		public bool IsAvailable() { return false; }
		public void PlayRewardedAd(string placement) {}
	}
}
