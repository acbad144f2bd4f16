using UnityEngine;

namespace Assets.Code.BackendManagers {
	/// <summary>
	/// Plays ironSource rewarded videos and grants their reward by placement: "ExtendLevel" tells the
	/// listener, "GetLife" a life, "SpecialOffer" and "" (the coin shop's free coins) coins.
	/// </summary>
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

		float[] volumes;

		private RewardedVideoManager() {
			IronSourceEvents.onRewardedVideoAdRewardedEvent += onRewarded;
			IronSourceEvents.onRewardedVideoAdClosedEvent += onClosed;
		}

		/// <summary>
		/// The running level, whose music is muted while an ad plays; null outside a level.
		/// </summary>
		public GameController gamecontroller { get; set; }
		public IRewardedVideoManagerListener Listener { get; set; }
		public bool IsFCAvailable { get { return IsAvailable(); } }

		public bool IsAvailable() {
			return IronSource.Agent.isRewardedVideoAvailable();
		}

		public void PlayRewardedAd(string placement) {
			if (gamecontroller != null) {
				volumes = gamecontroller.GetVolumes();
				gamecontroller.SetVolumes(new float[6]);
			}
			FacebookAnalyticsManager.LogRewardedAdShown(placement);
			IronSource.Agent.showRewardedVideo(placement);
		}

		// Comes only when the video was watched to the end.
		void onRewarded(IronSourcePlacement p) {
			switch (p.getPlacementName()) {
			case "ExtendLevel":
				if (Listener != null) {
					Listener.onAdFinished();
				}
				break;
			case "GetLife":
				livesManager.Instance.AddLives(1);
				break;
			case "SpecialOffer":
				CoinsManager.Instance.AddCoins(RemoteSettingsManager.Instance.GetInt("SpecialRewardedVideoCoins"));
				break;
			default:
				CoinsManager.Instance.AddCoins(RemoteSettingsManager.Instance.GetInt("RewardedVideoCoins"));
				break;
			}
		}

		void onClosed() {
			if (volumes != null && gamecontroller != null) {
				gamecontroller.SetVolumes(volumes);
			}
			volumes = null;
		}
	}
}
