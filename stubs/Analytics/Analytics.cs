// Stand-in for Unity Analytics (UnityEngine.Analytics) and its 2017.x Standard Events (UnityEngine.Analytics.Experimental): logs each event.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics {
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

	public class StandardEventPayload {
		public StandardEventPayload() {
		}
	}

	public class TriggerRule {
	}
}

namespace UnityEngine.Analytics.Experimental {
	public enum AcquisitionType { Soft, Premium }
	public enum ShareType { None, TextOnly, Image, Video, Invite, Achievement }
	public enum SocialNetwork { None, Facebook, Twitter }
	public enum StoreType { Soft, Premium }

	public static class AnalyticsEvent {
		/// <summary>
		/// The result is always Ok here, whatever the input. Unity Analytics can instead return
		/// results such as NotInitialized or AnalyticsDisabled, and it sends the event to its
		/// service rather than only writing it to the console.
		/// </summary>
		static AnalyticsResult log(string name, params object[] args) {
			Debug.Log("[Analytics] " + name + " " + string.Join(" ", args.Select(text)));
			return AnalyticsResult.Ok;
		}

		static string text(object o) {
			IDictionary<string, object> d = o as IDictionary<string, object>;
			if (d != null) {
				return "{" + string.Join(",", d.Select(p => p.Key + "=" + p.Value)) + "}";
			}
			return o == null ? "null" : o.ToString();
		}

		public static AnalyticsResult AdOffer(bool rewarded, string network = null, string placementId = null, IDictionary<string, object> eventData = null) {
			return log("AdOffer", rewarded, network, placementId, eventData);
		}

		public static AnalyticsResult Custom(string eventName, IDictionary<string, object> eventData = null) {
			return log("Custom", eventName, eventData);
		}

		public static AnalyticsResult IAPTransaction(string transactionContext, float price, string itemId, string itemType = null, string level = null, string transactionId = null, IDictionary<string, object> eventData = null) {
			return log("IAPTransaction", transactionContext, price, itemId, itemType, level, transactionId, eventData);
		}

		public static AnalyticsResult ItemAcquired(AcquisitionType currencyType, string transactionContext, float amount, string itemId, string itemType = null, string level = null, string transactionId = null, IDictionary<string, object> eventData = null) {
			return log("ItemAcquired", currencyType, transactionContext, amount, itemId, itemType, level, transactionId, eventData);
		}

		public static AnalyticsResult ItemSpent(AcquisitionType currencyType, string transactionContext, float amount, string itemId, string itemType = null, string level = null, string transactionId = null, IDictionary<string, object> eventData = null) {
			return log("ItemSpent", currencyType, transactionContext, amount, itemId, itemType, level, transactionId, eventData);
		}

		public static AnalyticsResult LevelComplete(int levelIndex, IDictionary<string, object> eventData = null) {
			return log("LevelComplete", levelIndex, eventData);
		}

		public static AnalyticsResult LevelFail(int levelIndex, IDictionary<string, object> eventData = null) {
			return log("LevelFail", levelIndex, eventData);
		}

		public static AnalyticsResult LevelQuit(int levelIndex, IDictionary<string, object> eventData = null) {
			return log("LevelQuit", levelIndex, eventData);
		}

		public static AnalyticsResult LevelStart(int levelIndex, IDictionary<string, object> eventData = null) {
			return log("LevelStart", levelIndex, eventData);
		}

		public static AnalyticsResult SocialShare(ShareType shareType, SocialNetwork socialNetwork, string senderId = null, string recipientId = null, IDictionary<string, object> eventData = null) {
			return log("SocialShare", shareType, socialNetwork, senderId, recipientId, eventData);
		}

		public static AnalyticsResult StoreItemClick(StoreType storeType, string itemId, string itemName = null, IDictionary<string, object> eventData = null) {
			return log("StoreItemClick", storeType, itemId, itemName, eventData);
		}

		public static AnalyticsResult StoreOpened(StoreType storeType, IDictionary<string, object> eventData = null) {
			return log("StoreOpened", storeType, eventData);
		}
	}
}
