using System;
using System.IO;
using StandInPlayer;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests {
	// Starts the game as a new user would: its own GAME_DATA folder, the player's boot, quiet log.
	public static class Session {
		public static string Start() {
			string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("GAME_DATA", dir);
			Restart();
			return dir;
		}

		// Starts again on the same saved data.
		public static void Restart() {
			Engine.LogSink = null;
			Player.Boot();
		}

		public static string Do(params string[] commands) {
			string output = "";
			foreach (string c in commands) output += Player.Do(c);
			return output;
		}
	}
}
