// Stand-in for the Facebook SDK for Unity (Facebook.Unity): one local player, no friends; nothing leaves the machine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity {
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult {
		string RawResult { get; }
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult {
	}

	public interface IGraphResult : IResult {
	}

	public interface IAppRequestResult : IResult {
	}

	public interface IShareResult : IResult {
	}

	class FbResult : ILoginResult, IGraphResult, IAppRequestResult, IShareResult {
		public string RawResult { get; private set; }
		public string Error { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }

		// Without a login a call that needs one answers the error "not logged in".
		public FbResult(Dictionary<string, object> dict, bool needsLogin) {
			if (needsLogin && AccessToken.CurrentAccessToken == null) {
				Error = "not logged in";
				dict = new Dictionary<string, object> { { "error", Error } };
			}
			ResultDictionary = dict;
			RawResult = JsonSerializer.Serialize(dict);
		}
	}

	public class AccessToken {
		public string UserId { get; private set; }
		public static AccessToken CurrentAccessToken { get; internal set; }

		internal AccessToken(string userId) {
			UserId = userId;
		}
	}

	public enum HttpMethod { GET, POST, DELETE }

	public static class AppEventName {
		public const string AchievedLevel = "fb_mobile_level_achieved";
	}

	public static class Utilities {
		public static string ToStringNullOk(this object obj) {
			return obj == null ? "null" : obj.ToString();
		}
	}

	public sealed class FB {
		static string userName;
		static int nRequests;

		static FB() {
			UnityStandIn.Engine.OnReset += delegate {
				AccessToken.CurrentAccessToken = null;
				nRequests = 0;
			};
		}

		FB() {
		}

		public static bool IsLoggedIn {
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) {
			// Login succeeds at once, with no dialog. The user comes from FB_USER_ID and
			// FB_USER_NAME, or from the defaults here when those are unset, whereas the SDK asks
			// the person to log in.
			string id = Environment.GetEnvironmentVariable("FB_USER_ID") ?? "100001";
			userName = Environment.GetEnvironmentVariable("FB_USER_NAME") ?? "Local Player";
			AccessToken.CurrentAccessToken = new AccessToken(id);
			Debug.Log("[Facebook] login " + id + " " + userName);
			if (callback != null) {
				callback(new FbResult(new Dictionary<string, object> { { "user_id", id } }, true));
			}
		}

		public static void LogOut() {
			Debug.Log("[Facebook] logout");
			AccessToken.CurrentAccessToken = null;
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null) {
			Debug.Log("[Facebook] API " + method + " " + query);
			Dictionary<string, object> dict = new Dictionary<string, object>();
			// Only /me queries get data here: /me/friends always gives an empty list, and any
			// other query gives an empty result, unlike the Graph API, which returns what was
			// asked for.
			if (query.StartsWith("/me/friends")) {
				dict["data"] = new List<object>();
			} else if (query.StartsWith("/me") && IsLoggedIn) {
				string id = AccessToken.CurrentAccessToken.UserId;
				dict["id"] = id;
				dict["name"] = userName;
				dict["first_name"] = userName.Split(' ')[0];
				Dictionary<string, object> data = new Dictionary<string, object> { { "url", "https://example.com/pictures/" + id + ".png" } };
				dict["picture"] = new Dictionary<string, object> { { "data", data } };
			}
			if (callback != null) {
				callback(new FbResult(dict, true));
			}
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null) {
			Debug.Log("[Facebook] AppRequest " + message);
			nRequests++;
			if (callback != null) {
				callback(new FbResult(new Dictionary<string, object> { { "request", nRequests.ToString() }, { "to", new List<object>() } }, true));
			}
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null) {
			Debug.Log("[Facebook] ShareLink " + contentURL + " " + contentTitle);
			nRequests++;
			if (callback != null) {
				callback(new FbResult(new Dictionary<string, object> { { "postId", nRequests.ToString() } }, false));
			}
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) {
			string p = parameters == null ? "" : string.Join(",", parameters.Select(kv => kv.Key + "=" + kv.Value));
			Debug.Log("[Facebook] AppEvent " + logEvent + " " + valueToSum + " " + p);
		}
	}
}
