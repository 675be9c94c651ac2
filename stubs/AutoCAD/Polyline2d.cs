// Stand-in for AutoCAD's 2D polylines (Polyline2d, Vertex2d): a vertex polyline (Polyline3d.cs) whose
// vertices lie at its elevation.
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Vertex2d : Vertex { }

    /// <summary>A 2D polyline: its vertices lie at its elevation.</summary>
    public partial class Polyline2d : VertexPolyline
    {
        public double Elevation { get; set; }
        protected override Point3d VertexPoint(Vertex v) => new Point3d(v.Position.X, v.Position.Y, Elevation);
        protected internal override void ReadData(JsonObject data) { base.ReadData(data); Elevation = (double?)data["elevation"] ?? 0; }
        protected internal override void WriteData(JsonObject data) { base.WriteData(data); if (Elevation != 0) data["elevation"] = Elevation; }
    }
}
