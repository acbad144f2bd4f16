/*
 * Batches TransRequest objects in insertion order and serialises them, when toJSON runs, as
 * {"transactions": [...]}, one element for each request's JSON.
 */
using System.Collections.Generic;

public class MultiTransRequest : BaseRequest {

	private List<TransRequest> _requests;

	public MultiTransRequest (){
		_requests = new List<TransRequest>();
	}
	public void AddRequest(TransRequest req){
		_requests.Add (req);
	}

    /// <summary>
    /// The index is zero-based in insertion order; an index out of range throws.
    /// </summary>
    public TransRequest Get (int index){
        return _requests[index];
    }

	public override JSONObject toJSON(){

		JSONObject array_req = new JSONObject(JSONObject.Type.ARRAY);
		foreach(TransRequest req in _requests){
			array_req.Add(req.toJSON());
		}

		JSONObject mainnode = new JSONObject(new Dictionary<string, JSONObject> 
			{ {"transactions", array_req} });

		return mainnode;

	}

}
