/*
 * Each test opens level 1, forces colours, depths, rock or ice on chosen cells, then drags a chain
 * and waits for the animations. It then checks score, floor depth, specials, popups and the
 * refilled board. Play.Line picks cells along one hex direction, and Play.Paint gives them one
 * colour so the drag is always a valid chain.
 */
using UnityStandIn;
using Xunit;
using Color = crashHex.crashHexColor;

namespace Game.Tests {
	public class LevelPlayTests {
		[Fact]
		public void ChainIsRemovedScoredLowersTheFloorAndTheBoardRefills() {
			GameController gc = Play.Level(1);
			// Three cells starting at key 0_-1 and going in direction 5, painted blue so they
			// match whatever colours were dealt.
			crashHex[] chain = Play.Line(gc, "0_-1", 5, 3);
			Play.Paint(Color.crashHexColorBlue, chain);
			// The count of floors left to clear is taken before the move so the drop can be
			// measured.
			int floor = gc.toClearLeft();
			Play.Drag(chain);
			Session.Do("wait 3");
			// A three-piece chain scores 1600, written as its three parts.
			Assert.Equal(200 + 500 + 900, gc.levelMetrics.CurrentScore);
			// Each removed piece lowers its floor by one layer, so three pieces lower the count by
			// three.
			Assert.Equal(floor - 3, gc.toClearLeft());
			Assert.Equal(1, chain[1].Depth);
			Assert.Equal(1, gc.levelMetrics.CurrentMovements);
			foreach (crashHex h in gc.map.Hexes.Values) {
				// After the refill, every enabled, active cell must hold a piece again. No cell
				// may be left in the null state.
				if (h.Enabled && h.Active) Assert.NotEqual(crashHex.crashHexState.crashHexStateNull, h.State);
			}
			Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
		}
	
		[Fact]
		public void LongChainsLeaveSpecialsThatGoOffWhenHit() {
			GameController gc = Play.Level(1);
			// A chain of six leaves a special behind, in the chain's first cell.
			crashHex[] six = Play.Line(gc, "0_-4", 5, 6);
			Play.Paint(Color.crashHexColorBlue, six);
			Play.Drag(six);
			Session.Do("wait 4");
			crashHex dynamite = six[0];
			// Aimed from the first cell of the chain to the second: straight up the column.
			Assert.Equal(1, dynamite.Dynamite);
			Assert.Equal(crashHex.crashHexState.crashHexStateDynamite, dynamite.State);
			// Index 0 of the exploder counters is dynamite, as the dynamite cell shows.
			Assert.Equal(1, gc.levelMetrics.ExplodersCreated[0]);

			// The dynamite is included in a new red chain of three, so the removal sets it off.
			crashHex[] hit = { Play.Cell(gc, "1_-5"), Play.Cell(gc, "1_-4"), dynamite };
			Play.Paint(Color.crashHexColorRed, hit);
			crashHex above = Play.Cell(gc, "0_3");
			// Depth 1 is set on a cell further up the column so that the blast's floor-lowering
			// shows up as 0.
			above.Depth = 1;
			Play.Drag(hit);
			Session.Do("wait 4");
			Assert.Equal(1, gc.levelMetrics.ExplodersUsed[0]);
			Assert.Equal(0, dynamite.Dynamite);
			// The blast runs up the column and lowers the floor there too.
			Assert.Equal(0, above.Depth);
		}

		[Fact]
		public void RemovalBesideRockAndIceChipsTheRockAndBreaksTheIce() {
			GameController gc = Play.Level(1);
			crashHex rock = Play.Cell(gc, "1_-1");
			crashHex ice = Play.Cell(gc, "-1_0");
			// The rock starts with two layers and the ice sits on a neighbour of the chain, so one
			// removal beside each can be measured.
			rock.Rock = 2;
			ice.Frozen = true;
			crashHex[] chain = Play.Line(gc, "0_-1", 5, 3);
			Play.Paint(Color.crashHexColorBlue, chain);
			Play.Drag(chain);
			Session.Do("wait 3");
			Assert.Equal(1, rock.Rock);
			Assert.False(ice.Frozen);
			// Broken ice still leaves the cell holding a piece.
			Assert.NotEqual(crashHex.crashHexState.crashHexStateNull, ice.State);
		}
	
		[Fact]
		public void RunningOutOfMovesOpensTheLevelFailedPopupWithTheTilesLeft() {
			GameController gc = Play.Level(1);
			// An allowance of one move makes this single drag the last move.
			gc.levelInfo.movements = 1;
			crashHex[] chain = Play.Line(gc, "0_-1", 5, 3);
			Play.Paint(Color.crashHexColorBlue, chain);
			Play.Drag(chain);
			Session.Do("wait 3");
			Assert.Equal(GameController.LevelStatus.levelStatusFailMovements, gc.Status);
			levelFailedController failed = StandInPlayer.Player.Find<levelFailedController>(null);
			int depthOne = 0;
			// The failed popup's first counter must equal the number of enabled cells still at
			// depth 1.
			foreach (crashHex h in gc.map.Hexes.Values) if (h.Enabled && h.Depth == 1) depthOne++;
			Assert.Equal(depthOne.ToString(), failed.lbl_n[0].text);
		}

		[Fact]
		public void ClearingEveryFloorTurnsMovesLeftIntoBonusesAndRecordsTheResult() {
			GameController gc = Play.Level(1);
			// All floors are cleared except the chain's three cells, so this move clears the last
			// floor and completes the level.
			foreach (crashHex h in gc.map.Hexes.Values) h.Depth = 0;
			crashHex[] chain = Play.Line(gc, "0_-1", 5, 3);
			foreach (crashHex h in chain) h.Depth = 1;
			Play.Paint(Color.crashHexColorBlue, chain);
			Play.Drag(chain);
			Session.Do("wait 12");
			// Unused moves become 300 each on top of the chain's 1600. With level 1's 20 moves,
			// the total is 1600 + 19 × 300 = 7300.
			int expected = 1600 + (gc.levelInfo.movements - 1) * 300;
			levelCompleteController complete = StandInPlayer.Player.Find<levelCompleteController>(null);
			Assert.Equal(expected.ToString(), complete.lbl_score.text);
			Assert.Equal(expected, ScoreManager.Instance.ScoreForLevel(1));
			Assert.Equal(1, ScoreManager.Instance.StarsForLevel(1));
			Assert.True(ScoreManager.Instance.isLevelUnlocked(2));
			Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
		}
	
		[Fact]
		public void ABoardWithNoMovesIsReshuffledAfterTheNoMovesAnimation() {
			GameController gc = Play.Level(1);
			Play.LastMove(gc, false);
			// Neighbours never share (q - r) mod 3, so this colouring leaves no move.
			foreach (crashHex h in gc.map.Hexes.Values) h.Color = (Color)(1 + ((h.q - h.r) % 3 + 3) % 3);
			// Buying moves puts the level back in play on this colourless board. The no-moves
			// animation must appear and then go away after the reshuffle.
			Session.Do("call levelFailedController.onBuyWithCoins", "wait 1.5");
			Assert.NotNull(StandInPlayer.Player.Find<noMovesAnimationController>(null));
			Session.Do("wait 3");
			Assert.Null(StandInPlayer.Player.Find<noMovesAnimationController>(null));
			bool move = false;
			foreach (crashHex h in gc.map.Hexes.Values) {
				int same = 0;
				foreach (crashHex n in gc.map.neighboursWallsFiltered(h)) if (n.Color == h.Color) same++;
				// A move exists where some cell has at least two neighbours of its own colour,
				// counting only neighbours not behind walls.
				move |= same >= 2;
			}
			Assert.True(move);
		}
	}
}
