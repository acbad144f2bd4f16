/*
 * An integer cube coordinate on a hex grid, with s kept equal to -q-r. It supports vector
 * arithmetic, length and distance, and neighbours taken from six direction vectors built in the
 * static constructor. It also converts to a string key and to column/row offset coordinates. The
 * *Self methods change the object in place, while add, substract and multiply return changed
 * copies. Equality compares only q and r, because s follows from them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Hex : System.IComparable
{
    public int q;
    public int r;
    public int s;

    public Hex(int q_, int r_)
    {
        this.q = q_;
        this.r = r_;
        this.s = -q - r;
    }

    public int NormalizedDirection()
    {
        for (int i = 0; i < 6; i += 1)
        {
            if (isEqual(Hex.directions[i])) {
                // The index is reversed: directions[0] (1,0) gives 5 and directions[5] (0,1) gives
                // 0. A vector that is not one of the six gives -1.
                return 5 - i;
            }
        }

        return -1;
    }

    public static Hex FromNormalizedDirection(int d)
    {
        int r = 5 - d;
        // This is the inverse of NormalizedDirection. A d outside 0..5 throws
        // ArgumentOutOfRangeException.
        return Hex.directions[r];
    }

    public bool isEqual(Hex h)
    {
        return this.q == h.q && this.r == h.r;
    }

    public Hex copy()
    {
        Hex h = new Hex(this.q, this.r);
        return h;
    }

    public void addToSelf(Hex h)
    {
        q += h.q;
        r += h.r;
        s += h.s;
    }

    public Hex add(Hex h)
    {
        Hex res = this.copy();
        res.addToSelf(h);
        return res;
    }

    public void substractFromSelf(Hex h)
    {
        q -= h.q;
        r -= h.r;
        s -= h.s;
    }

    public Hex substract(Hex h)
    {
        Hex res = this.copy();
        res.substractFromSelf(h);
        return res;
    }

    public void multiplyWithSelf(int k)
    {
        q *= k;
        r *= k;
        s *= k;
    }

    public Hex multiply(int k)
    {
        Hex res = this.copy();
        res.multiplyWithSelf(k);
        return res;
    }

    public int length()
    {
        // The length is half the sum of the absolute components; for example, (2,-1,-1) gives 4/2
        // = 2.
        return (System.Math.Abs(this.q) + System.Math.Abs(this.r) + System.Math.Abs(this.s)) / 2;
    }

    public int distance(Hex h)
    {
        Hex vec = this.substract(h);
        return vec.length();
    }

    public Hex neighbor(int direction)
    {
        // direction indexes directions, so it must lie in 0..5.
        Hex d = Hex.directions[direction];
        return this.add(d);
    }

    public string Key()
    {
        return  q.ToString() + "_" + r.ToString();
    }

    public OffsetCoordinates offsetCoordinates()
    {
        int col = this.q;
        // For example, q=1 with r=0 gives row (1+1)/2 = 1, and q=2 with r=0 gives row 1.
        // KeyFromOffset applies the inverse step and yields the same string as Key.
        int row = this.r + (this.q + (this.q & 1)) / 2;
        return new OffsetCoordinates(col, row);
    }

    public static string KeyFromOffset(int column, int row)
    {
        int q = column;
        int r = row - (column + (column & 1))/2;
        return q.ToString() + "_" + r.ToString();
    }

    //************** My functions
    public int DirectionOfHex(Hex h)
    {
        Hex actualDirection = h.substract(this);
        for (int i = 0; i < 6; ++i)
        {
            if (actualDirection.isEqual(Hex.directions[i]))
            {
                // The index is shifted by one: h in directions[5] gives 0 and h in directions[0]
                // gives 1. A hex that is not adjacent gives -1.
                return (i == 5) ? 0 : i + 1;
            }
        }

        return -1;
    }

    static Hex()
    {
        List<Hex> directions = new List<Hex>();
        directions.Add(new Hex(1, 0));
        directions.Add(new Hex(1, -1));
        directions.Add(new Hex(0, -1));
        directions.Add(new Hex(-1, 0));
        directions.Add(new Hex(-1, 1));
        directions.Add(new Hex(0, 1));
        Hex.directions = directions;
    }

    public static List<Hex> directions;

    public int CompareTo(object h)
    {
        Hex other = (Hex)h;
        if (q == other.q) {
            // Hexes are ordered by q, then by s. Because s = -q-r, when q is equal a larger r
            // sorts first. A non-Hex argument throws InvalidCastException.
            return s.CompareTo(other.s);
        }

        return q.CompareTo(other.q);
    }
}
