// Stand-in for Civil 3D intersections (Autodesk.Civil.DatabaseServices.Intersection): the roads that meet
// (centerline and the left and right offset alignments), the regions between them with their curb return
// alignments, the location and the driving direction. A region's angle is the angle between the two road
// centerlines at the location, on the side of its curb return.
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil
{
    public enum DrivingDirectionType { Left, Right }
}

namespace Autodesk.Civil.DatabaseServices
{
    public class IntersectionRoad
    {
        public ObjectId CenterlineAlignmentId { get; internal set; }
        public ObjectId OffsetLeftAlignmentId { get; internal set; }
        public ObjectId OffsetRightAlignmentId { get; internal set; }
    }

    public class IntersectionRegion
    {
        private readonly Intersection intersection;
        internal IntersectionRegion(Intersection intersection) { this.intersection = intersection; }

        public string Name { get; internal set; }
        public ObjectId CurbReturnAlignmentId { get; internal set; }

        /// <summary>The corner angle in radians.</summary>
        public double Angle
        {
            get
            {
                var curb = (Alignment)CurbReturnAlignmentId.Target;
                var toCurb = curb.GetPointAtDist(curb.Length / 2) - intersection.Location;
                var rays = intersection.IntersectionRoads.Take(2).Select(road =>
                {
                    var centerline = (Alignment)road.CenterlineAlignmentId.Target;
                    double station = 0, offset = 0;
                    centerline.StationOffset(intersection.Location.X, intersection.Location.Y, ref station, ref offset);
                    var along = centerline.GetFirstDerivative(station - centerline.StartingStation).GetNormal();
                    return along.DotProduct(toCurb) < 0 ? -along : along;
                }).ToList();
                return rays[0].GetAngleTo(rays[1]);
            }
        }
    }

    public class Intersection : Entity
    {
        private DrivingDirectionType drivingDirection = DrivingDirectionType.Right;

        public string Name { get; set; } = string.Empty;
        public Point3d Location { get; private set; }
        public List<IntersectionRoad> IntersectionRoads { get; } = new List<IntersectionRoad>();
        public List<IntersectionRegion> IntersectionRegions { get; } = new List<IntersectionRegion>();

        public DrivingDirectionType RoadwayDrivingDirection
        {
            get => drivingDirection;
            set { Database?.TransactionManager.TopTransaction?.Snapshot(this); drivingDirection = value; }
        }

        protected override IEnumerable<Point3d> ExtentPoints() => new[] { Location };

        protected internal override void ReadData(JsonObject data)
        {
            base.ReadData(data);
            Name = (string)data["name"] ?? string.Empty;
            Location = data["location"] is JsonArray l ? new Point3d((double)l[0], (double)l[1], l.Count > 2 ? (double)l[2] : 0) : Point3d.Origin;
            drivingDirection = (string)data["drivingDirection"] == "Left" ? DrivingDirectionType.Left : DrivingDirectionType.Right;
            ObjectId Id(JsonNode handle) => handle == null ? ObjectId.Null : new ObjectId(Database, Convert.ToInt64((string)handle, 16));
            IntersectionRoads.Clear();
            foreach (JsonObject r in data["roads"] as JsonArray ?? new JsonArray())
                IntersectionRoads.Add(new IntersectionRoad { CenterlineAlignmentId = Id(r["centerline"]), OffsetLeftAlignmentId = Id(r["offsetLeft"]), OffsetRightAlignmentId = Id(r["offsetRight"]) });
            IntersectionRegions.Clear();
            foreach (JsonObject r in data["regions"] as JsonArray ?? new JsonArray())
                IntersectionRegions.Add(new IntersectionRegion(this) { Name = (string)r["name"], CurbReturnAlignmentId = Id(r["curbReturn"]) });
        }

        protected internal override void WriteData(JsonObject data)
        {
            base.WriteData(data);
            data["name"] = Name;
            data["location"] = new JsonArray(Location.X, Location.Y, Location.Z);
            data["drivingDirection"] = drivingDirection.ToString();
            data["roads"] = new JsonArray(IntersectionRoads.Select(r => (JsonNode)new JsonObject
            {
                ["centerline"] = r.CenterlineAlignmentId.Handle.ToString(), ["offsetLeft"] = r.OffsetLeftAlignmentId.Handle.ToString(), ["offsetRight"] = r.OffsetRightAlignmentId.Handle.ToString(),
            }).ToArray());
            data["regions"] = new JsonArray(IntersectionRegions.Select(r => (JsonNode)new JsonObject { ["name"] = r.Name, ["curbReturn"] = r.CurbReturnAlignmentId.Handle.ToString() }).ToArray());
        }
    }
}
