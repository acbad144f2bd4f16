
/// <summary>
/// Receives the parsed answer of a REST request, or its error.
/// </summary>
public interface IRestInterfaceListener {
	void onError(ResultBase mres);
	void onResult(ResultBase mres);
}
