using UnityEngine;

/// <summary>
/// The worlds (themes) that group the levels, read from Resources "worlds".
/// </summary>
public class WorldsManager {
	private static WorldsManager m_instance;

	public static WorldsManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new WorldsManager();
			}
			return m_instance;
		}
	}

	private world[] worlds;
	private int worldIndex;

	private WorldsManager() {
		JSONObject j = new JSONObject(Resources.Load<TextAsset>("worlds").text);
		JSONObject list = j["worlds"];
		worlds = new world[list.Count];
		for (int i = 0; i < worlds.Length; i++) {
			worlds[i] = new world();
			worlds[i].lastLevel = (int)list[i]["lastLevel"].i;
			worlds[i].prefab = list[i]["prefab"].str;
		}
		worldIndex = 0;
	}

	public world[] Worlds { get { return worlds; } }
	public int currentWorldIndex { get { return worldIndex; } }
	public world CurrentWorld { get { return worlds[worldIndex]; } }

	// The first world whose last level is at or after levelIndex; past the last world, the last one.
	public void worldIndexFromLevel(int levelIndex) {
		worldIndex = worlds.Length - 1;
		for (int i = 0; i < worlds.Length; i++) {
			if (worlds[i].lastLevel >= levelIndex) {
				worldIndex = i;
				return;
			}
		}
	}

	public bool isWorldComplete(int worldIndex) {
		return ScoreManager.Instance.HighestCompletedLevelIndex >= worlds[worldIndex].lastLevel;
	}
}
