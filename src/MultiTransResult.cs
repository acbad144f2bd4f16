/*
 * Parses a batch transaction response: the base reads errors from "errors", then each "results"
 * element becomes a TransResult, in order. RestInterface attaches the sending MultiTransRequest
 * through Request and uses the parameterless constructor for errors raised locally.
 */
using System.Collections.Generic;

public class MultiTransResult : ResultBase {

	private List<TransResult> results;

	private MultiTransRequest request;

	public MultiTransResult(JSONObject json) : base (json) {

		results = new List <TransResult> ();
		// "results" must exist, because its list is read without a check.
		List <JSONObject> list_results = json ["results"].list;
		for (int i=0; i < list_results.Count; i++) {
			JSONObject resobj = list_results [i];

			TransResult res = new TransResult (resobj);
			results.Add (res);
		}
	}

    public MultiTransResult() : base (){
        results = new List <TransResult> ();
    }

	public MultiTransRequest Request
	{
		get{ return request;}
		set { request = value;}
	}


	/// <summary>
	/// A batch counts as failed if the top level or any single transaction reports an error.
	/// </summary>
	public override bool hasErrors(){
		if (base.hasErrors ()) {
			return true;
		}

		foreach (TransResult res in results) {
			if (res.hasErrors ()) {
				return true;
			}
		}
		return false;
	}

	public TransResult getResult (int index){
		return results [index];
	}


}
