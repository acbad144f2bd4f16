/*
 * Builds width*height hexes column by column and stores them in a dictionary keyed by Hex.Key. It
 * keeps the keys in creation order for index-based and random access. setViewSize picks the
 * largest hex size that fits a given view and passes it to the Layout. The neighbour, offset and
 * q/r lookups only return hexes stored in the map, or null or nothing for others. Subclasses can
 * override CreateHex to store their own Hex type.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class Map {
    protected int width;
    protected int height;
    protected Layout layout;
    protected Dictionary<string, Hex> hexes;
    List<string> hexesKeys;
    protected float size;

    public Map(int w, int h, Orientation o)
    {
        this.width = w;
        this.height = h;

        this.layout = new Layout(o, new Vector2(0,0));
        Initialize();
    }

    private void Initialize()
    {
        hexes = new Dictionary<string, Hex>(width * height);
        hexesKeys = new List<string>(width * height);

        int qoffset = -this.width / 2;
        for (int col = qoffset, e = qoffset + width; col < e; ++col)
        {
            // Shifting each column's range by -(col>>1) makes every column cover the same offset
            // rows, from height/2-height+1 to height/2; for example, height 3 gives rows -1..1.
            // The hex is created with r set to -col-row, not to row.
            int roffset = -(col >> 1) - this.height / 2;
            for (int row = roffset, r = roffset + height; row < r; ++row) {
                int s = -col - row;

                Hex hex = CreateHex(col, s);
                // Dictionary.Add throws on a duplicate key. Each (col,row) pair gives a different
                // (q,r), so every key is unique.
                hexes.Add(hex.Key(), hex);
                hexesKeys.Add(hex.Key());
            }
        }
    }

    public Hex getHexAtIndex(int idx)
    {
        // idx follows creation order, which runs column by column.
        return hexes[hexesKeys[idx]];
    }

    public virtual Hex CreateHex(int q, int r)
    {
        return new Hex(q, r);
    }

    public Vector2 calculateViewSize()
    {
        // Each column adds 1.5*size, plus a half-size overhang at the end; the height is
        // height+0.5 times sqrt(3)*size. For example, width 4 with size 10 gives 60+5 = 65. size
        // is 0 until setViewSize or Size sets it.
        int w = (int)(Math.Ceiling(this.width * this.size * 3.0 / 2.0 + this.size / 2.0));
        int h = (int)(Math.Ceiling((this.height + 0.5) * Math.Sqrt(3.0) * this.size));
        return new Vector2(w, h);
    }

    public List<Hex> neighbours(Hex h)
    {
        List<Hex> theNeighbours = new List<Hex>(6);

        for (int i=0; i<6; i++)
        {
            Hex nh = h.neighbor(i);
            // Neighbours that fall off the map are dropped, so edge hexes return fewer than six,
            // and the stored instances are returned rather than the newly computed ones.
            if (hexes.ContainsKey(nh.Key()))
            {
                theNeighbours.Add(hexes[nh.Key()]);
            }
        }

        return theNeighbours;
    }

    public Hex hexFromOffset(int col, int row)
    {
        string key = Hex.KeyFromOffset(col, row);
        if (hexes.ContainsKey(key)) {
            return hexes[key];
        } else {
            return null;
        }
    }

    public Hex hexFromQandR(int q, int r)
    {
        string key = q.ToString() + "_" + r.ToString();
        if (hexes.ContainsKey(key))
        {
            return hexes[key];
        }
        else
        {
            return null;
        }
    }

    public int Width {
        get { return width; }
    }

    public int Height {
        get { return height; }
    }

    public Layout Layout {
        get { return layout; }
    }

    public Dictionary<string, Hex> Hexes {
        get { return hexes; }
    }

    public float Size {
        get { return size; }
        set { size = value;  }
    }

    public void setViewSize(float vw, float vh)
    {
        // Solves both calculateViewSize formulas for size and takes the smaller, so the grid fits
        // in both directions. For example, vw=650 with width 4 gives 1300/13 = 100.
        float size1 = (float)(vw * 2.0 / (3.0 * width + 1.0));
        float size2 = (float)(vh / (Math.Sqrt(3.0) * (height + 0.5)));
        size = Math.Min(size1, size2);
        layout.Size = new Vector2(size, size);
    }

    public List<string> getHexesKeys()
    {
        // The live list is returned, so changing it changes the order that getHexAtIndex and
        // getRandomHex use.
        return hexesKeys;
    }

    public Hex getRandomHex()
    {
        int randKey = RandomManager.Instance.Range(0, hexesKeys.Count);
        return hexes[hexesKeys[randKey]];
    }

    public Hex RealNeighbor(Hex h, int direction)
    {
        Hex n = h.neighbor(direction);
        if (hexes.ContainsKey(n.Key()))
        {
            return hexes[n.Key()];
        }
        return null;
    }

    public List<string> RandomizeKeys()
    {
        List<string> res = new List<string>(this.hexesKeys.Count);
        for (int i = 0; i < hexesKeys.Count; ++i)
        {
            res.Add(hexesKeys[i]);
        }

        // Each slot in turn swaps with a position drawn across the whole list. The bound uses
        // hexes.Count, which equals hexesKeys.Count because both are filled together.
        for (int i = 0; i < hexesKeys.Count; ++i)
        {
            string auxKey = res[i];
            int otherPos = RandomManager.Instance.Range(0, this.hexes.Count);
            res[i] = res[otherPos];
            res[otherPos] = auxKey;
        }

        return res;
    }
}
