/*
 * A plain column and row pair, produced by Hex.offsetCoordinates.
 */
using UnityEngine;

public class OffsetCoordinates
{
    public int col;
    public int row;

    public OffsetCoordinates(int c, int r)
    {
        col = c; row = r;
    }
}
