
/// <summary>
/// A callback without arguments for changes to the user's logged-in state.
/// </summary>
public interface IUserLogedInStateChangedListener {
	void onLogedInStateChanged();
}
