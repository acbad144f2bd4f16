/// <summary>
/// One world of the map: its last level (0-based) and its theme prefab (a Resources path).
/// </summary>
public class world {
	public int lastLevel;
	public string prefab;
}
