/*
 * Serializable tile settings whose constructor gives an enabled, unfrozen, unwitched tile with
 * depth 1, 3 required, and no rock or walls.
 */
using UnityEngine;

[System.Serializable]
public class TileRecord {
    public int Depth;
    public int Required;
    public bool Frozen;
    public bool Enabled;
    public bool Witched;
    public int Rock;
    public int Walls;

    public TileRecord() {
        Depth = 1;
        Required = 3;
        Frozen = false;
        Witched = false;
        Enabled = true;
        Rock = 0;
        Walls = 0;
    }
}
