// The scenes and prefabs of the game, built the way Unity loads them (the scene files are not written).
using UnityStandIn;

namespace StandInPlayer {
	public static partial class Scenes {
		public static void Register() {
		}
	}
}
