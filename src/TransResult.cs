/// <summary>
/// Holds one transaction's errors and its "resobject" node, read through Resobject.
/// </summary>
public class TransResult :ResultBase {

	JSONObject resobject;

	public TransResult(JSONObject json):base(json){
		resobject = json ["resobject"];
	}

	public TransResult(){
	}

	public JSONObject Resobject {
		get {
			return resobject;
		}
	}

}
