// Stand-in for a Map 3D feature shown in the drawing: one row of a feature class with its property values
// and its geometry (rings of points; see MgGeometry). Selecting these entities makes the Map selection.
// Drawing-file form:
//   { "type": "MapFeature", "source": "<handle of the MapFeatureSource>", "class": "C",
//     "values": { "FID": "1", ... }, "geometry": { "type": "Polygon", "rings": [ [ [x, y], ... ] ] } }
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform
{
    public partial class MapFeature : Entity
    {
        internal ObjectId SourceId { get; private set; }
        internal string ClassName { get; private set; }
        internal JsonObject Values { get; private set; } = new JsonObject();
        internal JsonNode Geometry { get; private set; }

        protected override IEnumerable<Point3d> ExtentPoints() =>
            MgGeometry.Parse(Geometry).Points().Select(c => new Point3d(c.X, c.Y, 0));

        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            SourceId = Database.GetObjectId(false, new Handle(Convert.ToInt64((string)data["source"], 16)), 0);
            ClassName = (string)data["class"];
            Values = (JsonObject)(data["values"]?.DeepClone() ?? new JsonObject());
            Geometry = data["geometry"]?.DeepClone();
        }

        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["source"] = SourceId.Handle.ToString();
            data["class"] = ClassName;
            data["values"] = Values.DeepClone();
            data["geometry"] = Geometry?.DeepClone();
        }
    }
}
