// Stand-in for Autodesk.AutoCAD.DatabaseServices.Face (a 3D face): three or four corners.
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Face : Entity
    {
        private Point3d[] corners = new Point3d[4];
        public Face() { }
        /// <summary>
        /// The four edge flags are ignored here, while AutoCAD keeps them as edge visibility.
        /// </summary>
        public Face(Point3d p0, Point3d p1, Point3d p2, bool e0, bool e1, bool e2, bool e3) { corners = new[] { p0, p1, p2, p2 }; }
        public Point3d GetVertexAt(short index) => corners[index];
        protected override IEnumerable<Point3d> ExtentPoints() => corners;
        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            corners = (data["corners"] as JsonArray ?? new JsonArray()).Select(c => c.ToPoint3d()).ToArray();
            if (corners.Length == 3) corners = corners.Append(corners[2]).ToArray();
        }
        protected internal override void WriteData(JsonObject data) { base.WriteData(data); data["corners"] = new JsonArray(corners.Select(c => (JsonNode)c.ToJson()).ToArray()); }
    }
}
