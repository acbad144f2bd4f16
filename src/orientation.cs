/*
 * Holds the constants Layout uses for one hex orientation: a 2x2 forward matrix f0..f3 from hex to
 * point, its inverse b0..b3, the first corner's angle in sixths of a turn, and per-axis fractional
 * shifts of each centre. Flat and Pointy are the two shared presets.
 */
using System;
using UnityEngine;

public class Orientation
{
    public double f0;
    public double f1;
    public double f2;
    public double f3;
    public double b0;
    public double b1;
    public double b2;
    public double b3;
    public double startAngle;
    public double wfactor;
    public double hfactor;

    public Orientation(double f0_, double f1_, double f2_, double f3_, double b0_, double b1_, double b2_,
                        double b3_, double sa_, double wf, double hf)
    {
        this.f0 = f0_;
        this.f1 = f1_;
        this.f2 = f2_;
        this.f3 = f3_;
        this.b0 = b0_;
        this.b1 = b1_;
        this.b2 = b2_;
        this.b3 = b3_;
        this.startAngle = sa_;
        this.wfactor = wf;
        this.hfactor = hf;
    }

    /// <summary>
    /// In Flat, b2 = -1/3 and b3 = sqrt(3)/3 make b the exact inverse of f. Both presets are shared
    /// static objects, so changing a field affects every Layout that uses them.
    /// </summary>
    public static Orientation Flat = new Orientation(3.0 / 2.0, 0.0, Math.Sqrt(3.0) / 2.0, Math.Sqrt(3.0),
                                                        2.0 / 3.0, 0.0, -1.0 / 3.0, Math.Sqrt(3.0) / 3.0,
                                                        0.0, 0.0, (Math.Sqrt(3.0)) / 4.0);
    public static Orientation Pointy = new Orientation(Math.Sqrt(3.0), Math.Sqrt(3.0) / 2.0, 0.0, 3.0 / 2.0,
                                                            Math.Sqrt(3.0) / 3, -1.0 / 3.0, 0.0, 2.0 / 3.0,
                                                            0.5, 0.0, 0.0);
}
