using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's leaderboard from the REST server; its pictures are downloaded by RestInterface.
/// </summary>
public class LeaderboardManager : IRestInterfaceListener {
	private static LeaderboardManager m_instance;

	public static LeaderboardManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new LeaderboardManager();
			}
			return m_instance;
		}
	}

	private Dictionary<string, string> images = new Dictionary<string, string>();

	/// <summary>
	/// Leader id to picture url.
	/// </summary>
	public Dictionary<string, string> leaderimages { get { return images; } }

	public void Refetch() {
		MultiRetrieveRequest mr = new MultiRetrieveRequest();
		RetrieveRequest rr = new RetrieveRequest();
		rr.ObjectType = "ot_leaderboard";
		rr.Filter.Add("f_gid", GameManager.GameID);
		rr.ResponseTypes.Add("rt_main");
		mr.AddRequest(rr);
		mr.listener = this;
		RestInterface.Instance.Retrieve(mr);
	}

	/// <summary>
	/// Each retrievable's rt_main is one leader {id, picture, ...}.
	/// </summary>
	public void onResult(ResultBase mres) {
		RetrieveResult r = ((MultiRetrieveResult)mres).GetResult(0);
		images.Clear();
		for (int k = 0; k < r.RetrievablesCount; k++) {
			JSONObject leader = r.GetRetrievable(k)["rt_main"];
			images[leader["id"].str] = leader["picture"].str;
		}
		RestInterface.Instance.FetchLeaderImages();
	}

	public void onError(ResultBase mres) {
		Debug.Log("Leaderboard not loaded: " + string.Join(",", mres.Errors.ToArray()));
	}

	public void onLeaderImagesDownloaded() {
		Debug.Log("Leaderboard pictures ready: " + images.Count);
	}
}
