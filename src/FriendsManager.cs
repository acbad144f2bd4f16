using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

/// <summary>
/// Facebook friends (loaded after login) with their best scores per level from the REST server.
/// </summary>
public class FriendsManager : IRestInterfaceListener {
	private static FriendsManager m_instance;

	public static FriendsManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new FriendsManager();
			}
			return m_instance;
		}
	}

	private List<Friend> friends = new List<Friend>();
	private List<IFriendsManagerListener> listeners = new List<IFriendsManagerListener>();

	public List<Friend> Friends { get { return friends; } }

	/// <summary>
	/// Level index to the friends whose highest level is that one.
	/// </summary>
	public Dictionary<int, List<Friend>> FriendsPerLevel {
		get {
			Dictionary<int, List<Friend>> d = new Dictionary<int, List<Friend>>();
			foreach (Friend f in friends) {
				if (f.maxlevel < 0) {
					continue;
				}
				if (!d.ContainsKey(f.maxlevel)) {
					d[f.maxlevel] = new List<Friend>();
				}
				d[f.maxlevel].Add(f);
			}
			return d;
		}
	}

	/// <summary>
	/// The friends with a score on the level, worst first, so the best is last.
	/// </summary>
	public List<Friend> FriendsScoresAtLevel(int levelIndex, bool includeMe) {
		List<Friend> l = new List<Friend>();
		foreach (Friend f in friends) {
			if (f.scores.ContainsKey(levelIndex)) {
				l.Add(f);
			}
		}
		Friend me = UserManager.Instance.Myself;
		if (includeMe && me.scores.ContainsKey(levelIndex)) {
			l.Add(me);
		}
		l.Sort(delegate(Friend a, Friend b) { return a.scores[levelIndex].score.CompareTo(b.scores[levelIndex].score); });
		return l;
	}

	/// <summary>
	/// Called by UserManager after a login.
	/// </summary>
	public void LoadFriends() {
		FB.API("/me/friends?fields=id,name,first_name,picture", HttpMethod.GET, onFriends);
	}

	private void onFriends(IGraphResult result) {
		friends.Clear();
		if (result.Error == null && result.ResultDictionary.ContainsKey("data")) {
			foreach (object o in (List<object>)result.ResultDictionary["data"]) {
				friends.Add(new Friend((IDictionary<string, object>)o));
			}
		}
		if (friends.Count == 0) {
			FriendsLoaded();
			return;
		}
		MultiRetrieveRequest mr = new MultiRetrieveRequest();
		foreach (Friend f in friends) {
			RetrieveRequest rr = new RetrieveRequest();
			rr.ObjectType = "ot_scores";
			rr.Filter.Add("f_fbid", f.id);
			rr.ResponseTypes.Add("rt_main");
			mr.AddRequest(rr);
		}
		mr.listener = this;
		RestInterface.Instance.Retrieve(mr);
	}

	/// <summary>
	/// One result per friend, in the friends' order; each retrievable's rt_main is one
	/// {levelid, bestscore, stars} record.
	/// </summary>
	public void onResult(ResultBase mres) {
		MultiRetrieveResult m = (MultiRetrieveResult)mres;
		for (int i = 0; i < friends.Count; i++) {
			RetrieveResult r = m.GetResult(i);
			JSONObject list = new JSONObject(JSONObject.Type.ARRAY);
			for (int k = 0; k < r.RetrievablesCount; k++) {
				list.Add(r.GetRetrievable(k)["rt_main"]);
			}
			friends[i].UpdateScores(list);
		}
		FriendsLoaded();
	}

	public void onError(ResultBase mres) {
		Debug.Log("Friends scores not loaded: " + string.Join(",", mres.Errors.ToArray()));
		FriendsLoaded();
	}

	private void FriendsLoaded() {
		foreach (IFriendsManagerListener l in new List<IFriendsManagerListener>(listeners)) {
			l.onFriendsAvailable();
		}
		RestInterface.Instance.FetchFriendsImages();
	}

	public void onFriendsImagesDownloaded() {
		foreach (IFriendsManagerListener l in new List<IFriendsManagerListener>(listeners)) {
			l.onFriendsImagesAvailable();
		}
	}

	public void AddListener(IFriendsManagerListener l) {
		listeners.Add(l);
	}

	public void RemoveListener(IFriendsManagerListener l) {
		listeners.Remove(l);
	}
}
