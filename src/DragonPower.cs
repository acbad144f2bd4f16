/// <summary>
/// Names for dragon power indices.
/// </summary>
public class DragonPower {
	public enum DragonType {
		ANGER = 0,
		HELPER = 4
	}
}
