using UnityEngine;
using Xunit;

namespace Game.Tests {
	public class LevelDataTests {
		[Fact]
		public void LevelFileIsReadIntoLevelInfoOnRealBoardCells() {
			Session.Start();
			GameManager.Instance.CurrentLevelIndex = 9;
			LevelInfo li = GameManager.Instance.CurrentLevelInfo;
			Assert.Equal(30, li.movements);
			Assert.Equal(4, li.nColors);
			Assert.Equal(new int[] { 10000, 23000, 38000 }, li.stars);
			Assert.Equal(3, li.tileinfo["0_-4"].Rock);
			Assert.True(li.tileinfo["-2_0"].Witched);
			Assert.Equal(4, li.tileinfo["0_0"].Depth);
			crashMap map = new crashMap(7, 9, Orientation.Flat, new GameObject("root"));
			Assert.Equal(63, map.Hexes.Count);
			foreach (string key in li.tileinfo.Keys) Assert.True(map.Hexes.ContainsKey(key), key);
		}
	}
}
