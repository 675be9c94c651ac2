// Stand-in for AutoCAD's Hatch: an associative hatch over the closed boundary objects it names; its
// area is the area their curves enclose, its extents theirs.
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Hatch : Entity
    {
        private readonly List<long> boundary = new List<long>();
        public double Elevation { get; set; }

        public ObjectIdCollection GetAssociatedObjectIds() =>
            new ObjectIdCollection(boundary.Select(h => Database.TryGetObjectId(new Handle(h), out var id) ? id : ObjectId.Null).Where(id => !id.IsNull && !id.IsErased));

        private IEnumerable<Curve> Curves => GetAssociatedObjectIds().Select(id => id.Target).OfType<Curve>();

        public double Area => Curves.Sum(c => c.Area);

        protected override IEnumerable<Point3d> ExtentPoints() => Curves.SelectMany(c => { var e = c.GeometricExtents; return new[] { e.MinPoint, e.MaxPoint }; });

        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            boundary.Clear();
            foreach (var h in data["boundary"] as JsonArray ?? new JsonArray()) boundary.Add(Convert.ToInt64((string)h, 16));
            Elevation = (double?)data["elevation"] ?? 0;
        }

        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["boundary"] = new JsonArray(boundary.Select(h => (JsonNode)h.ToString("X")).ToArray());
            if (Elevation != 0) data["elevation"] = Elevation;
        }
    }
}
