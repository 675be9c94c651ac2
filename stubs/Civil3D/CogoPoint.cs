// Stand-in for Civil 3D's Cogo points (Autodesk.Civil.DatabaseServices.CogoPoint) and the document's
// point collection: a numbered point with a raw description.
using System.Collections;
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil.DatabaseServices
{
    public partial class CogoPoint : Entity
    {
        public Point3d Location { get; set; }
        public uint PointNumber { get; set; }
        public string RawDescription { get; set; } = string.Empty;

        protected override IEnumerable<Point3d> ExtentPoints() => new[] { Location };

        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            Location = data["location"].ToPoint3d();
            PointNumber = (uint?)data["number"] ?? 0;
            RawDescription = (string)data["description"] ?? string.Empty;
            ReadOkstra(data);
        }

        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["location"] = Location.ToJson();
            data["number"] = PointNumber;
            data["description"] = RawDescription;
            WriteOkstra(data);
        }
    }

    /// <summary>The ids of the drawing's Cogo points, in handle order.</summary>
    public partial class CogoPointCollection : IEnumerable<ObjectId>
    {
        private readonly Database database;
        internal CogoPointCollection(Database database) { this.database = database; }
        public IEnumerator<ObjectId> GetEnumerator() => database.AllObjects.OfType<CogoPoint>().Where(p => !p.IsErased)
            .OrderBy(p => p.Handle.Value).Select(p => p.ObjectId).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
