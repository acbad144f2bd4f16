// Stands in for UnityEngine.SceneManagement: scenes are built by the builders the player registers.
namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		public static void LoadScene(string sceneName) { UnityStandIn.Engine.LoadScene(sceneName); }
	}
}
