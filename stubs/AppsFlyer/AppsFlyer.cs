// Stand-in for the AppsFlyer Unity SDK (legacy 4.x API): logs what it is given; nothing leaves the machine.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AppsFlyer : MonoBehaviour {
	public static void init(string devKey, string callbackObject) {
		Debug.Log("[AppsFlyer] init " + devKey + " " + callbackObject);
	}

	public static void setAppID(string appleAppId) {
		Debug.Log("[AppsFlyer] appID " + appleAppId);
	}

	public static void setAppsFlyerKey(string key) {
		Debug.Log("[AppsFlyer] key " + key);
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) {
		Debug.Log("[AppsFlyer] event " + eventName + " " + string.Join(",", eventValues.Select(p => p.Key + "=" + p.Value)));
	}
}

// The SDK's callback script, carried by the scene object that init names.
public class AppsFlyerTrackerCallbacks : MonoBehaviour {
}
