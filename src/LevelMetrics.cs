using UnityEngine;

/// <summary>
/// Statistics of the level being played.
/// </summary>
public class LevelMetrics {
	public int CurrentMovements;
	public int CurrentScore;
	public int ExtraPurchasesBitfield;
	public int[] PowerupsCreated = new int[2];
	public int[] PowerupsCollected = new int[2];
	public int[] PowerupsUsed = new int[2];
	public int[] DragonPowersUsed = new int[5];
	public int[] DragonPowersBought = new int[5];
	public int[] ExplodersCreated = new int[2];
	public int[] ExplodersUsed = new int[2];
	public int[] BuddiesCollected = new int[6];
	public int[] ChainsNumber = new int[6];

	public int CurrentPowerUps(int index) { return PowerupsCollected[index] - PowerupsUsed[index]; }
	public void AddChainOfLength(int length) {}
	public JSONObject toJSON() { return new JSONObject(JSONObject.Type.OBJECT); }
}
