// Stand-in for Civil 3D's pressure network parts (PressurePart): pressure pipes and fittings, each with
// its network's name and a description.
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil.DatabaseServices
{
    public abstract partial class PressurePart : Entity
    {
        public string NetworkName { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        protected internal override void ReadData(JsonObject data) { base.ReadData(data); NetworkName = (string)data["network"] ?? ""; Description = (string)data["description"] ?? ""; }
        protected internal override void WriteData(JsonObject data) { base.WriteData(data); data["network"] = NetworkName; data["description"] = Description; }
    }

    public partial class PressurePipe : PressurePart
    {
        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
        public double OuterDiameter { get; set; }
        protected override IEnumerable<Point3d> ExtentPoints() => new[] { StartPoint, EndPoint };
        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            StartPoint = data["start"].ToPoint3d(); EndPoint = data["end"].ToPoint3d(); OuterDiameter = (double?)data["outerDiameter"] ?? 0;
        }
        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["start"] = StartPoint.ToJson(); data["end"] = EndPoint.ToJson(); data["outerDiameter"] = OuterDiameter;
        }
    }

    public partial class PressureFitting : PressurePart
    {
        public Point3d Location { get; set; }
        protected override IEnumerable<Point3d> ExtentPoints() => new[] { Location };
        protected internal override void ReadData(JsonObject data) { base.ReadData(data); Location = data["location"].ToPoint3d(); }
        protected internal override void WriteData(JsonObject data) { base.WriteData(data); data["location"] = Location.ToJson(); }
    }
}
