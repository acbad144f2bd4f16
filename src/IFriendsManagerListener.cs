
/// <summary>
/// Told by FriendsManager once friends' scores are loaded, then again when their pictures are.
/// </summary>
public interface IFriendsManagerListener {
	void onFriendsAvailable();
	void onFriendsImagesAvailable();
}
