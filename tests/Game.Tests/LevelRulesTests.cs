/*
 * These tests check the manager rules directly after Session.Start, without driving the UI: star
 * thresholds and best scores, world lookup, random-number record and playback, and
 * ProbabilityManager limits.
 */
using System.Collections.Generic;
using Xunit;

namespace Game.Tests {
	public class LevelRulesTests {
		[Fact]
		public void StarsBestScoreAndUnlocksSurviveRestart() {
			Session.Start();
			GameManager.Instance.CurrentLevelIndex = 0; // stars 1500, 3000, 4500
			ScoreManager sm = ScoreManager.Instance;
			Assert.Equal(1, sm.StarsForScore(100, null)); // finishing counts
			Assert.Equal(1, sm.StarsForScore(2999, null));
			Assert.Equal(2, sm.StarsForScore(3000, null));
			Assert.Equal(3, sm.StarsForScore(4500, null));
			// -1 means no level has been completed yet, so level 1 is still locked.
			Assert.Equal(-1, sm.HighestCompletedLevelIndex);
			Assert.False(sm.isLevelUnlocked(1));

			Assert.Equal("WELL DONE!", sm.CheckScore(3200, 0, new LevelMetrics()));
			// A lower score on the same level still congratulates the player but does not replace
			// the 3200 best.
			Assert.Equal("WELL DONE!", sm.CheckScore(1000, 0, new LevelMetrics()));
			Assert.Equal(3200, sm.ScoreForLevel(0));
			Assert.Equal(2, sm.StarsForLevel(0));
			Assert.Equal("NEW BEST SCORE!", sm.CheckScore(5000, 0, new LevelMetrics()));

			// Restart boots again on the same GAME_DATA folder, so the best score, stars and
			// unlocks must have been saved.
			Session.Restart();
			sm = ScoreManager.Instance;
			Assert.Equal(5000, sm.ScoreForLevel(0));
			Assert.Equal(3, sm.StarsForLevel(0));
			Assert.Equal(0, sm.StarsForLevel(1));
			Assert.Equal(0, sm.HighestCompletedLevelIndex);
			Assert.True(sm.isLevelUnlocked(1));
			Assert.False(sm.isLevelUnlocked(2));
			// Only level 0 has stars, so the total equals its 3.
			Assert.Equal(3, sm.TotalStars());
		}

		[Fact]
		public void WorldsFollowLevelsAndCompletion() {
			Session.Start();
			WorldsManager wm = WorldsManager.Instance; // last levels 5 and 11
			GameManager.Instance.CurrentLevelIndex = 5;
			Assert.Equal(0, wm.currentWorldIndex);
			GameManager.Instance.CurrentLevelIndex = 6;
			Assert.Equal(1, wm.currentWorldIndex);
			Assert.Equal("themes/world1", wm.CurrentWorld.prefab);
			// Asking for a level past the last world leaves the current world at 1.
			wm.worldIndexFromLevel(40);
			Assert.Equal(1, wm.currentWorldIndex);
			Assert.False(wm.isWorldComplete(0));
			// Completing level 5, the first world's last level, completes world 0 but not world 1.
			ScoreManager.Instance.CheckScore(9000, 5, new LevelMetrics());
			Assert.True(wm.isWorldComplete(0));
			Assert.False(wm.isWorldComplete(1));
		}

		[Fact]
		public void RandomPlaybackRepeatsRecordThenGoesOn() {
			Session.Start();
			RandomManager rm = RandomManager.Instance;
			rm.Reset();
			List<int> drawn = new List<int>();
			for (int i = 0; i < 20; i++) drawn.Add(rm.Range(0, 1000));
			// The state is copied through its text so that the Reset below cannot change the
			// record being played back.
			JSONObject state = new JSONObject(rm.GetState().ToString());
			rm.Reset();
			Assert.Empty(rm.GetState()["numbers"].list);
			rm.StartPlayback(state);
			for (int i = 0; i < 20; i++) Assert.Equal(drawn[i], rm.Range(0, 1000));
			Assert.Equal(7, rm.Range(7, 8)); // fresh numbers after the record, upper bound exclusive
			// The record now holds the 20 played back plus the 1 new draw.
			Assert.Equal(21, rm.GetState()["numbers"].list.Count);
		}

		[Fact]
		public void ProbabilityManagerKeepsToMaxAndMoves() {
			Session.Start();
			// With the second argument at 1, choices come true until GotIt has been called twice,
			// matching the third argument 2. After that they are refused.
			ProbabilityManager pm = new ProbabilityManager(10, 1f, 2);
			Assert.True(pm.GetChose(0));
			pm.GotIt(0);
			Assert.True(pm.GetChose(1));
			pm.GotIt(1);
			Assert.False(pm.GetChose(2));
			// A move of 10, equal to the first argument, is refused even with room left. A second
			// argument of 0 refuses from the start.
			Assert.False(new ProbabilityManager(10, 1f, 5).GetChose(10));
			Assert.False(new ProbabilityManager(10, 0f, 5).GetChose(0));
		}
	}
}
