// Stand-in for the editing members of Autodesk.AutoCAD.DatabaseServices.Polyline: clearing, reversing
// and exploding into lines and (counter-clockwise) arcs.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Polyline
    {
        /// <summary>Keeps the first <paramref name="numVerts"/> vertices where reuse is set, else none.</summary>
        public void Reset(bool reuse, int numVerts)
        {
            if (!reuse) vertices.Clear();
            else if (numVerts < vertices.Count) vertices.RemoveRange(numVerts, vertices.Count - numVerts);
        }

        /// <summary>The vertices in the other order; each arc keeps its shape, so its bulge changes sign.</summary>
        public override void ReverseCurve()
        {
            int n = vertices.Count;
            var old = vertices.ToList();
            for (int k = 0; k < n; k++)
                vertices[k] = (old[n - 1 - k].Point, !closed && k == n - 1 ? 0 : -old[(2 * n - 2 - k) % n].Bulge);
        }

        public override void Explode(DBObjectCollection entitySet)
        {
            for (int i = 0; i < SegmentCount; i++)
            {
                var (a, b, bulge) = Segment(i);
                if (bulge == 0)
                {
                    entitySet.Add(new Line(new Point3d(a.X, a.Y, Elevation), new Point3d(b.X, b.Y, Elevation)));
                    continue;
                }
                double angle = 4 * Math.Atan(bulge);
                double radius = a.GetDistanceTo(b) / (2 * Math.Sin(Math.Abs(angle) / 2));
                var mid = SegmentPoint((a, b, bulge), 0.5);
                var chordMid = a + (b - a) / 2;
                // The centre lies on the chord's bisector, on the side away from the arc's midpoint.
                var center = mid + (chordMid - mid).GetNormal() * radius;
                double sa = (a - center).Angle, ea = (b - center).Angle;
                // Arcs run counter-clockwise: a clockwise segment starts at its end.
                var arc = bulge > 0 ? new Arc(new Point3d(center.X, center.Y, Elevation), radius, sa, ea) : new Arc(new Point3d(center.X, center.Y, Elevation), radius, ea, sa);
                arc.SetPropertiesFrom(this);
                entitySet.Add(arc);
            }
        }
    }
}
