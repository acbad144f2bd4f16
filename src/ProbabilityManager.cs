/// <summary>
/// Decides, move by move, whether a new piece becomes a special one: with chance probability
/// (0..1) per piece, before move number movements, and at most max times in the level.
/// </summary>
public class ProbabilityManager {
	private int movements;
	private float probability;
	private int max;
	private int placed;

	public ProbabilityManager(int movements, float probability, int max) {
		this.movements = movements;
		this.probability = probability;
		this.max = max;
		placed = 0;
	}

	public bool GetChose(int movement) {
		if (placed >= max || movement >= movements) {
			return false;
		}
		// Drawn through RandomManager so that a replay gives the same board.
		return RandomManager.Instance.Range(0, 10000) < probability * 10000;
	}

	public void GotIt(int movement) {
		placed++;
	}
}
