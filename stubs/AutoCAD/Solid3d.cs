// Stand-in for AutoCAD's 3D solids and surfaces (Solid3d, Surface, Brep): a body is a plain mesh of
// triangles. Offsetting moves each face along its normal, slicing clips the faces by a plane, exploding
// gives a region per face. No solid modelling kernel: no fillets, caps or merged faces.
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>Triangles with their corners in counter-clockwise order seen from outside the body.</summary>
    internal class TriangleMesh
    {
        public List<Point3d[]> Triangles { get; } = new List<Point3d[]>();

        public static Vector3d Normal(Point3d[] t) => (t[1] - t[0]).CrossProduct(t[2] - t[0]).GetNormal();

        /// <summary>Drops faces without area.</summary>
        public void Clean() => Triangles.RemoveAll(t => (t[1] - t[0]).CrossProduct(t[2] - t[0]).Length < 1e-12);

        /// <summary>Moves every face outward along its own normal by the distance.</summary>
        public void Offset(double distance)
        {
            foreach (var t in Triangles)
            {
                var move = Normal(t) * distance;
                for (int i = 0; i < 3; i++) t[i] = t[i] + move;
            }
        }

        /// <summary>Keeps the part of every face that lies on the side opposite the plane's normal.</summary>
        public void Slice(Plane plane)
        {
            var kept = new List<Point3d[]>();
            foreach (var t in Triangles)
            {
                var polygon = new List<Point3d>();
                for (int i = 0; i < 3; i++)
                {
                    Point3d a = t[i], b = t[(i + 1) % 3];
                    double da = Side(plane, a), db = Side(plane, b);
                    if (da <= 0) polygon.Add(a);
                    if ((da < 0 && db > 0) || (da > 0 && db < 0))
                        polygon.Add(a + (b - a) * (da / (da - db)));
                }
                for (int i = 1; i + 1 < polygon.Count; i++)
                    kept.Add(new[] { polygon[0], polygon[i], polygon[i + 1] });
            }
            Triangles.Clear();
            Triangles.AddRange(kept);
            Clean();
        }

        private static double Side(Plane plane, Point3d p)
        {
            double d = plane.DistanceTo(p);
            return Math.Abs(d) < 1e-9 ? 0 : d;
        }

        public void Explode(DBObjectCollection entitySet)
        {
            foreach (var t in Triangles)
                entitySet.Add(new Region(t));
        }

        public IEnumerable<Point3d> Points => Triangles.SelectMany(t => t);

        public void Read(JsonObject data)
        {
            Triangles.Clear();
            foreach (JsonArray f in data["faces"] as JsonArray ?? new JsonArray())
                Triangles.Add(Enumerable.Range(0, 3).Select(i => new Point3d((double)f[3 * i], (double)f[3 * i + 1], (double)f[3 * i + 2])).ToArray());
        }

        public void Write(JsonObject data)
        {
            var faces = new JsonArray();
            foreach (var t in Triangles)
                faces.Add(new JsonArray(t.SelectMany(p => new JsonNode[] { p.X, p.Y, p.Z }).ToArray()));
            data["faces"] = faces;
        }
    }

    public struct SubentityId { }

    public partial class Solid3d : Entity
    {
        internal TriangleMesh Mesh { get; } = new TriangleMesh();

        public Solid3d() { }
        internal Solid3d(IEnumerable<Point3d[]> triangles) { Mesh.Triangles.AddRange(triangles); }

        public void CleanBody() => Mesh.Clean();
        public void OffsetBody(double offsetDistance) => Mesh.Offset(offsetDistance);
        public void Slice(Plane plane) => Mesh.Slice(plane);
        public override void Explode(DBObjectCollection entitySet) => Mesh.Explode(entitySet);
        protected override IEnumerable<Point3d> ExtentPoints() => Mesh.Points;
        protected internal override void ReadData(JsonObject data) { base.ReadData(data); Mesh.Read(data); }
        protected internal override void WriteData(JsonObject data) { base.WriteData(data); Mesh.Write(data); }
    }

    /// <summary>A surface entity (not a Civil surface): the faces of a body without its inside.</summary>
    public class Surface : Entity
    {
        internal TriangleMesh Mesh { get; } = new TriangleMesh();

        public Surface() { }

        /// <summary>Adds, beside the given surface, a copy whose faces lie the distance along their normals.</summary>
        public static ObjectId CreateOffsetSurface(Entity surface, double offsetDistance, bool bAssociativeEnabled)
        {
            var source = surface as Surface ?? throw new Runtime.Exception(ErrorStatus.InvalidInput, "The entity is no surface.");
            var offset = new Surface();
            offset.Mesh.Triangles.AddRange(source.Mesh.Triangles.Select(t => (Point3d[])t.Clone()));
            offset.Mesh.Offset(offsetDistance);
            offset.SetPropertiesFrom(source);
            var id = source.Database.AddObject(offset, source.OwnerId);
            return id;
        }

        public void SliceByPlane(Plane slicePlane) => Mesh.Slice(slicePlane);
        public override void Explode(DBObjectCollection entitySet) => Mesh.Explode(entitySet);
        protected override IEnumerable<Point3d> ExtentPoints() => Mesh.Points;
        protected internal override void ReadData(JsonObject data) { base.ReadData(data); Mesh.Read(data); }
        protected internal override void WriteData(JsonObject data) { base.WriteData(data); Mesh.Write(data); }
    }
}

namespace Autodesk.AutoCAD.BoundaryRepresentation
{
    using Autodesk.AutoCAD.DatabaseServices;

    /// <summary>The boundary of a solid: its faces as one surface.</summary>
    public class Brep : IDisposable
    {
        private readonly Solid3d solid;
        public Brep(Solid3d solid) { this.solid = solid; }

        public Surface Surf
        {
            get
            {
                var surface = new Surface();
                surface.Mesh.Triangles.AddRange(solid.Mesh.Triangles.Select(t => (Point3d[])t.Clone()));
                surface.SetPropertiesFrom(solid);
                return surface;
            }
        }

        public void Dispose() { }
    }
}
