/*
 * Describes one retrieve query and serialises it as an object with objectType, filter,
 * responseTypes, order and getTotal. Filter, ResponseTypes and Order expose the live collections,
 * so callers fill them in place instead of assigning new ones.
 */
using System.Collections.Generic;

public class RetrieveRequest : BaseRequest {

	private string _ObjectType;
	private Dictionary<string, object> _Filter;
	private List<string> _ResponseTypes;
	private List<string> _Order;
	private bool _GetTotal;

	public RetrieveRequest(){
		_Filter = new Dictionary <string, object>();
		_ResponseTypes = new List <string>();
		_Order = new List <string>();
	}

	public override JSONObject toJSON(){
		JSONObject mainnode = new JSONObject (JSONObject.Type.OBJECT);
		mainnode.AddField ("objectType", _ObjectType);
		JSONObject filternode = new JSONObject (JSONObject.Type.OBJECT);
		foreach (KeyValuePair<string, object> p in _Filter) {
			// Each filter value is sent as its ToString text, so Filter["level"] = 3 becomes
			// "level": "3"; a null value throws here.
			filternode.AddField (p.Key, p.Value.ToString ());
		}
		mainnode.AddField ("filter", filternode);
		JSONObject respnode = new JSONObject (JSONObject.Type.ARRAY);
		foreach (string p in _ResponseTypes) {
			respnode.Add (p);
		}
		mainnode.AddField ("responseTypes", respnode);
		// Order entries keep their list order in the array.
		JSONObject ordenode = new JSONObject (JSONObject.Type.ARRAY);
		foreach (string p in _Order) {
			ordenode.Add (p);
		}
		mainnode.AddField ("order", ordenode);
		mainnode.AddField ("getTotal", _GetTotal);

		return mainnode;
	}

	public string ObjectType {
		get { return _ObjectType;}
		set { _ObjectType= value;}
	}

	public Dictionary <string, object> Filter {
		get { return _Filter;}
	}

	public List <string> ResponseTypes {
		get { return _ResponseTypes;}
	}

	public List <string> Order {
		get { return _Order;}
	}

	public bool GetTotal {
		get { return _GetTotal;}
		set { _GetTotal = value;}
	}

}
