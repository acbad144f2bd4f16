/*
 * Batches RetrieveRequest objects in insertion order and serialises them as one body,
 * {"retrieves": [...]}, with each element built by that request's own toJSON.
 */
using System.Collections.Generic;

public class MultiRetrieveRequest : BaseRequest {

	private List<RetrieveRequest> _requests;

	public MultiRetrieveRequest (){
		_requests = new List<RetrieveRequest>();
	}
	public void AddRequest(RetrieveRequest req){
		_requests.Add (req);
	}

    public RetrieveRequest Get (int index){
        return _requests[index];
    }

	public override JSONObject toJSON(){

		JSONObject array_req = new JSONObject(JSONObject.Type.ARRAY);

		// Serialised when toJSON runs, so a request changed after AddRequest sends its current
		// state; an empty batch sends an empty array.
		foreach(RetrieveRequest req in _requests){
			array_req.Add(req.toJSON());
		}
		JSONObject mainnode = new JSONObject(new Dictionary<string, JSONObject> 
            { {"retrieves", array_req} });
		
		return mainnode;
    }

}
