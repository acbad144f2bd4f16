/*
 * Parses a batch retrieve response: the base reads the top-level "errors", then each "results"
 * element becomes a RetrieveResult, kept in response order. RestInterface uses the parameterless
 * constructor to build an empty result for a local error.
 */
using System.Collections.Generic;

public class MultiRetrieveResult : ResultBase {

	private List<RetrieveResult> results;


	private MultiRetrieveRequest request;

	public MultiRetrieveResult(JSONObject json) : base (json) {

		results = new List <RetrieveResult> ();
		// "results" must be present, because its list is read without a check.
		List <JSONObject> list_results = json ["results"].list;
		foreach (JSONObject resobj in list_results) {
			RetrieveResult res = new RetrieveResult (resobj);
			results.Add (res);

		}
	}

    public MultiRetrieveResult() : base (){
        results = new List <RetrieveResult> ();
    }

	/// <summary>
	/// Set by RestInterface after parsing, so a listener can reach the batch that produced this
	/// result.
	/// </summary>
	public MultiRetrieveRequest Request
	{
		get{ return request;}
		set { request = value;}
	}

	public RetrieveResult GetResult (int index){
		return results [index];
	}


	/// <summary>
	/// True for a top-level error or for an error in any single result.
	/// </summary>
	public override bool hasErrors(){
		if (base.hasErrors ()) {
			return true;
		}

		foreach (RetrieveResult res in results) {
			if (res.hasErrors ()) {
				return true;
			}
		}
		return false;
	}


}
