/// <summary>
/// Decides, move by move, whether a new piece becomes a special one.
/// </summary>
public class ProbabilityManager {
	public ProbabilityManager(int movements, float probability, int max) {}
	public bool GetChose(int movement) { return false; }
	public void GotIt(int movement) {}
}
