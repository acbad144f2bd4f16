/*
 * Parses one retrieve response: the base reads its errors, then each "retrievables" element is
 * copied into a dictionary that maps field names to JSON nodes, read back by index.
 */
using System.Collections.Generic;

public class RetrieveResult :ResultBase {

	List <Dictionary<string, JSONObject>> retrievables;

	public RetrieveResult(){
	}

	public RetrieveResult(JSONObject json):base(json){

		retrievables = new List <Dictionary<string, JSONObject>>();
		// "retrievables" must exist, because its list is read without a check.
		List <JSONObject> retrievablenodes = json ["retrievables"].list;
		foreach (JSONObject r in retrievablenodes) {
			Dictionary<string, JSONObject> rr = new Dictionary <string, JSONObject>();
			foreach (string k in r.keys) {
				rr.Add (k, r [k]);
			}
			retrievables.Add (rr);
		}
	}

	public int RetrievablesCount {
		get { return retrievables.Count; }
	}

	public Dictionary <string, JSONObject> GetRetrievable (int index){
		return retrievables [index];

	}
}
