/*
 * Collects the statistics of one level in public fields that callers change directly. The only
 * logic here is CurrentPowerUps, which derives a value, and AddChainOfLength, which keeps a
 * histogram of chain lengths. toJSON writes every field, plus that histogram as ChainLengths, into
 * one JSON object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Statistics of the level being played.
/// </summary>
public class LevelMetrics {
	public int CurrentMovements;
	public int CurrentScore;
	public int ExtraPurchasesBitfield;
	/// <summary>
	/// These arrays have fixed sizes, so an index past two, five or six entries throws.
	/// </summary>
	public int[] PowerupsCreated = new int[2];
	public int[] PowerupsCollected = new int[2];
	public int[] PowerupsUsed = new int[2];
	public int[] DragonPowersUsed = new int[5];
	public int[] DragonPowersBought = new int[5];
	public int[] ExplodersCreated = new int[2];
	public int[] ExplodersUsed = new int[2];
	public int[] BuddiesCollected = new int[6];
	public int[] ChainsNumber = new int[6];
	// chainLengths[n] = how many chains of n pieces were made
	private List<int> chainLengths = new List<int>();

	/// <summary>
	/// The count of power-ups still held, for example 3 collected minus 1 used gives 2.
	/// </summary>
	public int CurrentPowerUps(int index) { return PowerupsCollected[index] - PowerupsUsed[index]; }

	public void AddChainOfLength(int length) {
		// The list grows with zeros until the length is a valid index: a length of 4 on an empty
		// list gives [0,0,0,0,1]. A negative length adds nothing, and the increment then throws.
		while (chainLengths.Count <= length) {
			chainLengths.Add(0);
		}
		chainLengths[length]++;
	}

	public JSONObject toJSON() {
		JSONObject j = new JSONObject(JSONObject.Type.OBJECT);
		j.AddField("CurrentMovements", CurrentMovements);
		j.AddField("CurrentScore", CurrentScore);
		j.AddField("ExtraPurchasesBitfield", ExtraPurchasesBitfield);
		j.AddField("PowerupsCreated", IntArray(PowerupsCreated));
		j.AddField("PowerupsCollected", IntArray(PowerupsCollected));
		j.AddField("PowerupsUsed", IntArray(PowerupsUsed));
		j.AddField("DragonPowersUsed", IntArray(DragonPowersUsed));
		j.AddField("DragonPowersBought", IntArray(DragonPowersBought));
		j.AddField("ExplodersCreated", IntArray(ExplodersCreated));
		j.AddField("ExplodersUsed", IntArray(ExplodersUsed));
		j.AddField("BuddiesCollected", IntArray(BuddiesCollected));
		j.AddField("ChainsNumber", IntArray(ChainsNumber));
		j.AddField("ChainLengths", IntArray(chainLengths));
		return j;
	}

	internal static JSONObject IntArray(IEnumerable<int> values) {
		// Builds text such as "[1,0,2]" and parses it; an empty list gives "[]".
		return new JSONObject("[" + string.Join(",", values) + "]");
	}
}
