/*
 * Holds a hex cube coordinate with non-integer q and r, derives s so that the three sum to zero,
 * and rounds it to the nearest integer Hex.
 */
using UnityEngine;

public class FractionalHex
{
    public double q;
    public double r;
    public double s;

    public FractionalHex(double _q, double _r)
    {
        this.q = _q;
        this.r = _r;
        this.s = -this.q - this.r;
    }

    public Hex round()
    {
        double qi = System.Math.Round(this.q);
        double ri = System.Math.Round(this.r);
        double si = System.Math.Round(this.s);
        double q_diff = System.Math.Abs(qi - this.q);
        double r_diff = System.Math.Abs(ri - this.r);
        double s_diff = System.Math.Abs(si - this.s);
        // The component that moved most under rounding is rebuilt from the other two, which keeps
        // q+r+s at zero. For example, (0.7,0.7,-1.4) rounds to (1,1,-1), and because s moved most
        // (0.4) it becomes -2.
        if (q_diff > r_diff && q_diff > s_diff)
        {
            qi = -ri - si;
        }
        else if (r_diff > s_diff)
        {
            ri = -qi - si;
        }
        else
        {
            si = -qi - ri;
        }
        return new Hex((int)qi, (int)ri);
    }
}
