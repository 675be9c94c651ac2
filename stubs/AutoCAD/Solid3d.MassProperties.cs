// Stand-in for Solid3d.MassProperties: volume and centroid of the closed triangle mesh (sums of the
// signed tetrahedra from a corner to each face).
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct Solid3dMassProperties
    {
        public double Volume { get; internal set; }
        public Point3d Centroid { get; internal set; }
    }

    public partial class Solid3d
    {
        public Solid3dMassProperties MassProperties
        {
            get
            {
                double volume = 0, x = 0, y = 0, z = 0;
                // Taken from the first corner, so that far coordinates keep their precision.
                var o = Mesh.Triangles.Count > 0 ? Mesh.Triangles[0][0] : Point3d.Origin;
                foreach (var corners in Mesh.Triangles)
                {
                    var t = corners.Select(p => Point3d.Origin + (p - o)).ToArray();
                    double v = t[0].GetAsVector().DotProduct(t[1].GetAsVector().CrossProduct(t[2].GetAsVector())) / 6;
                    volume += v;
                    x += v * (t[0].X + t[1].X + t[2].X) / 4;
                    y += v * (t[0].Y + t[1].Y + t[2].Y) / 4;
                    z += v * (t[0].Z + t[1].Z + t[2].Z) / 4;
                }
                return new Solid3dMassProperties
                {
                    Volume = Math.Abs(volume),
                    Centroid = volume == 0 ? o : o + new Vector3d(x / volume, y / volume, z / volume),
                };
            }
        }
    }
}
