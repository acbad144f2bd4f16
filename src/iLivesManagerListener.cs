
/// <summary>
/// livesManager calls onLivesChanged with the current count after each SetLives and each
/// MakeImmune.
/// </summary>
public interface iLivesManagerListener {
	void onLivesChanged(int lives);
}
