/// <summary>
/// Holds one transaction's type and an attributes object that callers fill in place through
/// Attributes; toJSON sends both as transType and attributes.
/// </summary>
public class TransRequest : BaseRequest {

	private string transType;
	private JSONObject attributes;

	public TransRequest() : base(){
		attributes = new JSONObject (JSONObject.Type.OBJECT);
	}

	public override JSONObject toJSON (){
		JSONObject mainnode = new JSONObject (JSONObject.Type.OBJECT);
		mainnode.AddField ("transType", transType);
		mainnode.AddField ("attributes", attributes);

		return mainnode;
	}

	public string TransType
	{
		get {return transType;}
		set {transType = value;}
	}

	public JSONObject Attributes
	{
		get {return attributes;}
	}

}
