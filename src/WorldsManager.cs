using UnityEngine;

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

	public world[] Worlds { get { return new world[0]; } }
	public int currentWorldIndex { get { return 0; } }
	public world CurrentWorld { get { return null; } }
	public void worldIndexFromLevel(int levelIndex) {}
	public bool isWorldComplete(int worldIndex) { return false; }
}
