/*
 * Queues the records the REST server should receive (sessions and level results) in memory and in
 * PlayerPrefs "pendings", and sends them in batches. AddPendingSession and AddPendingLevel build a
 * record with NewRecord, append it and save the whole list. SendPendings packs every record not
 * yet in flight into one MultiTransRequest and keeps that batch under the request. On an answer,
 * onResult drops the batch from the saved list, while onError only releases it, so a later
 * SendPendings sends those records again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records for the REST server (sessions, level results), saved until the server has taken them.
/// </summary>
public class PendingsManager : IRestInterfaceListener {
	private static PendingsManager m_instance;

	public static PendingsManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new PendingsManager();
			}
			return m_instance;
		}
	}

	// Each record is {"type": transaction type, "attributes": {...}}.
	private List<JSONObject> pendings = new List<JSONObject>();
	/// <summary>
	/// Records sent and not yet answered; SendPendings skips them, so calling it again while a
	/// request is open does not resend them.
	/// </summary>
	private List<JSONObject> inFlight = new List<JSONObject>();
	/// <summary>
	/// Maps each open request to the records it carries, so the callbacks know which records to
	/// release or drop.
	/// </summary>
	private Dictionary<BaseRequest, List<JSONObject>> sent = new Dictionary<BaseRequest, List<JSONObject>>();

	public PendingsManager() {
		// A missing key gives "[]", so the first run starts with an empty queue.
		JSONObject saved = new JSONObject(PlayerPrefs.GetString("pendings", "[]"));
		if (saved.list != null) {
			pendings.AddRange(saved.list);
		}
	}

	private void Save() {
		JSONObject j = new JSONObject(JSONObject.Type.ARRAY);
		foreach (JSONObject p in pendings) {
			j.Add(p);
		}
		PlayerPrefs.SetString("pendings", j.ToString());
	}

	private JSONObject NewRecord(string type) {
		JSONObject attributes = new JSONObject(JSONObject.Type.OBJECT);
		attributes.AddField("id", UserManager.Instance.UserId);
		JSONObject record = new JSONObject(JSONObject.Type.OBJECT);
		record.AddField("type", type);
		record.AddField("attributes", attributes);
		return record;
	}

	public void AddPendingSession() {
		JSONObject r = NewRecord("TT_SESSION");
		r["attributes"].AddField("session", UserManager.Instance.NSesions);
		r["attributes"].AddField("date", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
		pendings.Add(r);
		Save();
	}

	public void AddPendingLevel(int levelIndex, int score, int stars, bool completed, JSONObject metrics) {
		JSONObject r = NewRecord("TT_LEVEL");
		JSONObject a = r["attributes"];
		a.AddField("level", levelIndex);
		a.AddField("score", score);
		a.AddField("stars", stars);
		a.AddField("completed", completed);
		a.AddField("metrics", metrics);
		pendings.Add(r);
		Save();
	}

	/// <summary>
	/// "all" and "" both send every record that is not already on its way.
	/// </summary>
	public void SendPendings(string what) {
		List<JSONObject> batch = new List<JSONObject>();
		MultiTransRequest m = new MultiTransRequest();
		foreach (JSONObject p in pendings) {
			if (inFlight.Contains(p)) {
				continue;
			}
			TransRequest t = new TransRequest();
			t.TransType = p["type"].str;
			t.Attributes.AddField("gid", GameManager.GameID);
			JSONObject a = p["attributes"];
			// keys and list are parallel, so each attribute goes beside "gid" under its own name.
			for (int i = 0; i < a.keys.Count; i++) {
				t.Attributes.AddField(a.keys[i], a.list[i]);
			}
			m.AddRequest(t);
			batch.Add(p);
		}
		// Nothing new to send: no empty request goes out and nothing is added to sent.
		if (batch.Count == 0) {
			return;
		}
		// The batch is registered before Trans is called, so Done can already find it by its
		// request.
		inFlight.AddRange(batch);
		sent[m] = batch;
		m.listener = this;
		RestInterface.Instance.Trans(m);
	}

	public void onResult(ResultBase mres) {
		List<JSONObject> batch = Done(mres);
		foreach (JSONObject p in batch) {
			pendings.Remove(p);
		}
		Save();
	}

	public void onError(ResultBase mres) {
		Done(mres);
	}

	/// <summary>
	/// Looks the batch up by the request inside the result; the cast expects a MultiTransResult.
	/// </summary>
	private List<JSONObject> Done(ResultBase mres) {
		MultiTransRequest m = ((MultiTransResult)mres).Request;
		List<JSONObject> batch = sent[m];
		sent.Remove(m);
		foreach (JSONObject p in batch) {
			inFlight.Remove(p);
		}
		return batch;
	}
}
