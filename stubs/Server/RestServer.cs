// Stand-in for the game's REST server (Rest.php transaction/retrieve), answered in process; other URLs answer a blank image.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;

namespace UnityStandIn {
	public static class RestServer {
		// Test switch: every request fails with a network error.
		public static bool Offline;
		// (type, attributes JSON) of every transaction received, in order.
		public static List<KeyValuePair<string, string>> Transactions = new List<KeyValuePair<string, string>>();

		static Dictionary<string, JsonNode> records = new Dictionary<string, JsonNode>();
		static int lastId;
		// A 2x2 transparent PNG.
		static byte[] blankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAYAAABytg0kAAAAC0lEQVR4nGNgQAcAABIAAXfx+gAAAAAASUVORK5CYII=");

		static RestServer() {
			Engine.OnReset += delegate {
				Offline = false;
				Transactions.Clear();
				records.Clear();
				lastId = 0;
			};
		}

		public static byte[] Handle(string url, byte[] body, out string error) {
			error = null;
			if (Offline) {
				error = "Cannot resolve destination host";
				return null;
			}
			JsonArray results = new JsonArray();
			if (url.Contains("?method=transaction")) {
				JsonArray trans = JsonNode.Parse(body)["transactions"].AsArray();
				Debug.Log("[Server] transaction " + string.Join(",", trans.Select(t => (string)t["transType"])));
				foreach (JsonNode t in trans) {
					lastId++;
					records[lastId.ToString()] = t["attributes"].DeepClone();
					Transactions.Add(new KeyValuePair<string, string>((string)t["transType"], t["attributes"].ToJsonString()));
					results.Add(new JsonObject { ["errors"] = new JsonArray(), ["resobject"] = new JsonObject { ["id"] = lastId } });
				}
			} else if (url.Contains("?method=retrieve")) {
				JsonArray retrieves = JsonNode.Parse(body)["retrieves"].AsArray();
				Debug.Log("[Server] retrieve " + string.Join(",", retrieves.Select(r => (string)r["objectType"])));
				foreach (JsonNode r in retrieves) {
					JsonNode fid = r["filter"]["f_id"];
					JsonObject res = new JsonObject { ["errors"] = new JsonArray(), ["retrievables"] = new JsonArray() };
					if (fid != null && records.ContainsKey(fid.ToString())) {
						JsonNode data = records[fid.ToString()]["data"];
						res["retrievables"].AsArray().Add(new JsonObject { ["rt_main"] = data == null ? null : data.DeepClone() });
					} else if (fid != null) {
						res["errors"].AsArray().Add("not found");
					}
					results.Add(res);
				}
			} else {
				// Any other address gets the same 2x2 PNG rather than the resource it names.
				Debug.Log("[Server] get " + url);
				return blankPng;
			}
			JsonObject response = new JsonObject { ["errors"] = new JsonArray(), ["results"] = results };
			return Encoding.UTF8.GetBytes(response.ToJsonString());
		}
	}
}
