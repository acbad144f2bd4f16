// The animation controllers of the prefabs whose animations drive the game (the plainest stand-in for the
// animation assets, which are not written): states, their lengths and tags, events and state machine scripts.
using UnityStandIn;
using Cond = UnityStandIn.AnimatorController.Cond;

namespace StandInPlayer {
	public static partial class Scenes {
		static AnimatorController birdAnim, buddyAnim, colorizerAnim, broomAnim, effectAnim, removeAnim;
		static AnimatorController levelCompleteAnim, noMovesAnim, menuCharacterAnim, idleAnim, ballAnim;

		static void MakeAnimations() {
			birdAnim = new AnimatorController("bird");
			birdAnim.AddState("idle", 1, null, true).OnTrigger("talk", "talk");
			birdAnim.AddState("talk", 1, null, true).OnTrigger("stopTalk", "idle");

			buddyAnim = Piece("buddy", null);
			colorizerAnim = Piece("colorizer", "Colorizer");
			broomAnim = Piece("broom", "Broom");

			// One-shot effects that remove themselves at the end of their clip.
			effectAnim = new AnimatorController("effect");
			effectAnim.AddState("play", 0.5f).Call(0.5f, "onFinished").AtEnd("done");
			effectAnim.AddState("done", 1, null, true);
			removeAnim = new AnimatorController("remove");
			removeAnim.AddState("play", 0.5f).Call(0.5f, "onAnimationFinished").AtEnd("done");
			removeAnim.AddState("done", 1, null, true);

			levelCompleteAnim = new AnimatorController("levelComplete");
			levelCompleteAnim.AddState("play", 2f).Call(2f, "onFinish").AtEnd("done");
			levelCompleteAnim.AddState("done", 1, null, true);
			noMovesAnim = new AnimatorController("noMoves");
			noMovesAnim.AddState("play", 1.5f).Call(1.5f, "onNoMovesAnimationFinished").AtEnd("done");
			noMovesAnim.AddState("done", 1, null, true);

			menuCharacterAnim = new AnimatorController("menuCharacter").Param("transition", 0).Param("idleSpeed", 0.4f);
			menuCharacterAnim.AddState("idle", 2, null, true).With<RandomizeMenuIndleness>().On("transition", Cond.Greater, 0, "variant");
			menuCharacterAnim.AddState("variant", 1).AtEnd("idle");

			idleAnim = new AnimatorController("idle");
			idleAnim.AddState("idle", 1, null, true);

			// A decoration that grows and moves along its camera anchor (Mover).
			ballAnim = new AnimatorController("ball").Param("indexer", -1).With<Mover>();
			ballAnim.AddState("ballUp", 1, "ballUp").AtEnd("star");
			ballAnim.AddState("star", 1, "starState").AtEnd("expRev");
			ballAnim.AddState("expRev", 1, "expRev").With<Empter>().AtEnd("ballUp");
		}

		// A board piece: idles (with random variants), explodes on transition 5 (onStarsPoint halfway, Exploder
		// at the end); a power piece (colorizer, broom) also has its own states, and loses its power through
		// the "on<Power>Lost" event at the end of its disappear clip.
		static AnimatorController Piece(string name, string power) {
			AnimatorController c = new AnimatorController(name).Param("transition", 0).Param("idleSpeed", 0.4f);
			c.Any("transition", Cond.Equals, 5, "explode");
			c.AddState("idle", 2, null, true).With<RandomizeIdlesness>().On("transition", Cond.Greater, 0, "variant");
			c.AddState("variant", 1).AtEnd("idle");
			c.AddState("explode", 0.4f, "explode").With<Exploder>().Call(0.2f, "onStarsPoint").AtEnd("gone");
			c.AddState("gone", 1, null, true);
			if (power != null) {
				string to = "to" + power;
				c.Any(to, Cond.Trigger, 0, "power");
				c.AddState("power", 1, null, true).OnTrigger(to + "Select", "selected").OnTrigger(to + "Disapear", "lose");
				c.AddState("selected", 1, null, true).OnTrigger(to + "Unselect", "power").OnTrigger(to + "Disapear", "lose");
				c.AddState("lose", 0.5f).Call(0.5f, "on" + power + "Lost").AtEnd("idle");
			}
			return c;
		}
	}
}
