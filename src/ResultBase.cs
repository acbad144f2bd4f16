using System.Collections.Generic;

/// <summary>
/// Reads the response's "errors" array as strings; that array must be present.
/// </summary>
public class ResultBase {

    protected List<string> errors;

	/// <summary>
	/// json["errors"] must exist, because .list is read without a null check.
	/// </summary>
	public ResultBase (JSONObject json){

		errors = new List <string>();
		List <JSONObject> error_nodes = json ["errors"].list;
		for (int i = 0; i < error_nodes.Count; i++) {
			errors.Add (error_nodes[i].str);
		}
	}

    public ResultBase() {
        errors =  new List <string>();
    }

	public List<string> Errors {
		get {
			return errors;
		}
	}

	public virtual bool hasErrors(){
		return errors.Count > 0;
	}
}
