/*
 * Maps hex coordinates to 2D points and back, using an Orientation's forward matrix (f), its
 * inverse (b), a per-axis size and an origin. Size starts at zero and must be set, as
 * Map.setViewSize does, before the conversions give useful values; Pixel2Hex divides by it.
 */
using UnityEngine;

public class Layout
{
    private Orientation orientation;
    private Vector2 size;
    private Vector2 origin;

    public Layout(Orientation o, Vector2 org)
    {
        this.orientation = o;
        this.origin = org;
        this.size = new Vector2();
    }

    public Vector2 hex2Pixel(Hex h)
    {
        // wfactor and hfactor shift every centre by a fraction of the size, and the origin moves it;
        // Pixel2Hex removes both first.
        float x = (float)((orientation.f0 * h.q + orientation.f1 * h.r) * this.size.x + size.x * orientation.wfactor + origin.x);
        float y = (float)((orientation.f2 * h.q + orientation.f3 * h.r) * this.size.y + size.y * orientation.hfactor + origin.y);

        return new Vector2(x, y);
    }

    public FractionalHex Pixel2Hex(Vector2 p)
    {
        double pointX = (double)p.x - size.x * orientation.wfactor;
        double pointY = (double)p.y - size.y * orientation.hfactor;

        Orientation M = this.orientation;
        // The scale is undone before the inverse matrix is applied. The result is fractional, so
        // call round() on it to get a Hex.
        double pt_x = (pointX - origin.x) / this.size.x;
        double pt_y = (pointY - origin.y) / this.size.y;
        double q = M.b0 * pt_x + M.b1 * pt_y;
        double r = M.b2 * pt_x + M.b3 * pt_y;
        return new FractionalHex(q, r);
    }

    public Vector2 cornerOffset(int corner)
    {
        // Corner i lies at 60*(startAngle+i) degrees; Pointy's startAngle of 0.5 puts corner 0 at
        // 30 degrees.
        double angle = 2.0 * System.Math.PI * (orientation.startAngle + corner) / 6.0;
        return new Vector2((float)(size.x * System.Math.Cos(angle)), (float)(size.y * System.Math.Sin(angle)));
    }

    public Rect BoundingBox()
    {
        Vector2 corners = cornerOffset(0);               // start on one corner
        double minx, maxx, miny, maxy;
        minx = maxx = corners.x;
        miny = maxy = corners.y;

        for (int i=1; i<6; i++) {
            corners = cornerOffset(i);
            if (corners.x < minx) { minx = corners.x; }
            if (corners.x > maxx) { maxx = corners.x; }
            if (corners.y < miny) { miny = corners.y; }
            if (corners.y > maxy) { maxy = corners.y; }
        }

        double w = maxx - minx;
        double h = maxy - miny;
        // Only the width and height carry meaning; the position is always 0,0.
        return new Rect(0, 0, (float)w, (float)h);
    }

    public Orientation getOrientation()
    {
        return orientation;
    }

    public Vector2 Size
    {
        get { return size; }
        set { size = value; }
    }

    public Vector2 Origin
    {
        get { return origin; }
    }

    public int regionOfPoint(Vector2 p, Hex h)
    {
        Vector2 center = hex2Pixel(h);
        Vector2 v = new Vector2(p.x - center.x, p.y - center.y);
        // Atan2(x, y) measures the angle from +y toward +x, so region 0 spans 0 to 60 degrees from
        // straight up. For example, a point directly to the right of the centre gives 90 degrees,
        // which is region 1.
        double angle = System.Math.Atan2(v.x, v.y) * (180.0 / System.Math.PI);
        if (angle < 0) { angle += 360.0; }

        int position = (int)System.Math.Floor(angle / 60);
        return position;
    }
}
