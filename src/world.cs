/// <summary>
/// One world of the map: its last level and its theme prefab.
/// </summary>
public class world {
	public int lastLevel;
	public string prefab;
}
