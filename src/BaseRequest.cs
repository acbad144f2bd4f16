/// <summary>
/// Base for requests: a tag, a listener, and toJSON, which returns null unless overridden.
/// </summary>
public class BaseRequest{

	public int tag;
	public IRestInterfaceListener listener;

    public virtual JSONObject toJSON() { return null;}

}
