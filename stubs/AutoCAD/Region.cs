// Stand-in for AutoCAD's Region: a plane area bounded by one closed loop of straight edges, with its
// centroid (area properties) and explode into lines.
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct RegionAreaProperties
    {
        public Point2d Centroid { get; internal set; }
    }

    public class Region : Entity
    {
        private readonly List<Point3d> loop = new List<Point3d>();

        public Region() { }
        internal Region(IEnumerable<Point3d> loop) { this.loop.AddRange(loop); }

        /// <summary>A region for each closed polyline among the curves.</summary>
        public static DBObjectCollection CreateFromCurves(DBObjectCollection curveSegments)
        {
            var regions = new DBObjectCollection();
            foreach (var curve in curveSegments)
            {
                if (curve is not Polyline p || !p.Closed || p.NumberOfVertices < 3)
                    throw new Runtime.Exception(ErrorStatus.InvalidInput, "A region needs a closed polyline.");
                regions.Add(new Region(Enumerable.Range(0, p.NumberOfVertices).Select(p.GetPoint3dAt)));
            }
            return regions;
        }

        /// <summary>The centroid in the plane coordinates given by the origin and the two axes.</summary>
        public RegionAreaProperties AreaProperties(ref Point3d origin, ref Vector3d xAxis, ref Vector3d yAxis)
        {
            var o = origin; var x = xAxis; var y = yAxis;
            var uv = loop.Select(p => new Point2d((p - o).DotProduct(x), (p - o).DotProduct(y))).ToList();
            double a = 0, cx = 0, cy = 0;
            for (int i = 0; i < uv.Count; i++)
            {
                var p = uv[i]; var q = uv[(i + 1) % uv.Count];
                double cross = p.X * q.Y - q.X * p.Y;
                a += cross; cx += (p.X + q.X) * cross; cy += (p.Y + q.Y) * cross;
            }
            a /= 2;
            return new RegionAreaProperties { Centroid = new Point2d(cx / (6 * a), cy / (6 * a)) };
        }

        /// <summary>The edges of the loop as lines.</summary>
        public override void Explode(DBObjectCollection entitySet)
        {
            for (int i = 0; i < loop.Count; i++)
                entitySet.Add(new Line(loop[i], loop[(i + 1) % loop.Count]) { Layer = Layer });
        }

        protected override IEnumerable<Point3d> ExtentPoints() => loop;
        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            loop.Clear();
            foreach (var p in data["loop"] as JsonArray ?? new JsonArray()) loop.Add(p.ToPoint3d());
        }
        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["loop"] = new JsonArray(loop.Select(p => (JsonNode)p.ToJson()).ToArray());
        }
    }
}
