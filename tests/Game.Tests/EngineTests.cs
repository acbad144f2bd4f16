using StandInPlayer;
using UnityEngine;
using Xunit;
using Color = crashHex.crashHexColor;

namespace Game.Tests {
	// The engine stand-in, seen through the game's own code.
	public class EngineTests {
		[Fact]
		public void PopupClosesWhenItsRopesTweenReachesOnAnimationComplete() {
			Session.Start();
			Session.Do("wait 8", "call mainMenuController.onSettings", "wait 1", "call settingsController.onClose", "wait 0.5");
			Assert.NotNull(Player.Find<settingsController>(null));
			Session.Do("wait 0.2");
			Assert.Null(Player.Find<settingsController>(null));
		}

		[Fact]
		public void RemovalCoroutineResumesAfterEachWaitForSeconds() {
			GameController gc = Play.Level(1);
			crashHex[] chain = Play.Line(gc, "0_-1", 5, 3);
			Play.Paint(Color.crashHexColorBlue, chain);
			Play.Drag(chain);
			Assert.True(chain[0].playsRemoveAnimation);
			Assert.False(chain[1].playsRemoveAnimation);
			Session.Do("wait 0.06");
			Assert.False(chain[1].playsRemoveAnimation);
			Session.Do("wait 0.04");
			Assert.True(chain[1].playsRemoveAnimation);
			Assert.False(chain[2].playsRemoveAnimation);
		}

		[Fact]
		public void InstantiatedCellsAndPopupsPointIntoTheirCopies() {
			GameController gc = Play.Level(1);
			foreach (crashHex h in gc.map.Hexes.Values) {
				hexPrefabController cell = h.ShapeNode.transform.parent.GetComponent<hexPrefabController>();
				Assert.Same(h.ShapeNode, cell.hexNode);
				Assert.Same(h.colorContainerNode.transform.parent, cell.transform);
			}
			Session.Do("call GameController.onPause", "wait 1");
			PauseController pause = Player.Find<PauseController>(null);
			Assert.Same(pause.transform, pause.sld_music.transform.parent);
			Assert.NotSame(pause.warningPrefab, pause.gameObject);
		}
	}
}
