// Stand-in for the Civil 3D alignment members that lay an alignment out (Autodesk.Civil.DatabaseServices:
// Alignment.Create from a polyline, the style by name) and for the fixed entities of its entity collection.
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices.Styles;

namespace Autodesk.Civil.DatabaseServices
{
    /// <summary>The polyline an alignment is made from, and whether the polyline goes once it is made.</summary>
    public class PolylineOptions
    {
        public ObjectId PlineId { get; set; }
        public bool EraseExistingEntities { get; set; }
    }

    public partial class AlignmentEntityCollection
    {
        internal Alignment Owner { get; init; }

        public void Clear() => Owner.ClearEntities();

        public AlignmentLine AddFixedLine(Point3d startPoint, Point3d endPoint) =>
            (AlignmentLine)Owner.AddFixed(Alignment.FixedLine(new Point2d(startPoint.X, startPoint.Y), new Point2d(endPoint.X, endPoint.Y)));

        /// <summary>The shorter arc of that radius from the start to the end point, turning as told.</summary>
        public AlignmentArc AddFixedCurve(Point3d startPoint, Point3d endPoint, double radius, bool isClockwise) =>
            AddFixedCurve(0, startPoint, endPoint, radius, isClockwise, false);
    }

    public partial class Alignment
    {
        public string StyleName
        {
            get => (StyleId.IsNull ? null : StyleId.Target as StyleBase)?.Name ?? string.Empty;
            set => StyleId = new StylesRoot(Database).AlignmentStyles.FirstOrDefault(id => ((StyleBase)id.Target).Name == value);
        }

        internal void ClearEntities() { entityData = new JsonArray(); segments = null; }

        internal AlignmentEntity AddFixed(JsonObject entity)
        {
            entityData.Add(entity);
            segments = null;
            return Entities[^1];
        }

        internal static JsonObject FixedLine(Point2d a, Point2d b) => new JsonObject
        {
            ["type"] = "Line", ["length"] = a.GetDistanceTo(b), ["start"] = new JsonArray(a.X, a.Y), ["direction"] = (b - a).Angle,
        };

        /// <summary>An arc through its end points with the given central angle; its radius is negative when it turns clockwise.</summary>
        internal static JsonObject FixedArc(Point2d a, Point2d b, double radius, double angle, bool clockwise) => new JsonObject
        {
            ["type"] = "Arc", ["length"] = radius * angle, ["radius"] = clockwise ? -radius : radius,
            ["start"] = new JsonArray(a.X, a.Y), ["direction"] = (b - a).Angle + (clockwise ? angle / 2 : -angle / 2),
        };

        /// <summary>A new alignment in model space with a line or an arc for each segment of the polyline.</summary>
        public static ObjectId Create(CivilDocument document, PolylineOptions polylineOptions, string alignmentName, ObjectId siteId, ObjectId layerId, ObjectId styleId, ObjectId labelSetId)
        {
            var db = document.Database;
            var ta = db.TransactionManager.TopTransaction;
            var polyline = (Polyline)ta.GetObject(polylineOptions.PlineId, OpenMode.ForRead);
            var alignment = new Alignment { Name = alignmentName, StyleId = styleId };
            int count = polyline.Closed ? polyline.NumberOfVertices : polyline.NumberOfVertices - 1;
            for (int i = 0; i < count; i++)
            {
                var a = polyline.GetPoint2dAt(i);
                var b = polyline.GetPoint2dAt((i + 1) % polyline.NumberOfVertices);
                double bulge = polyline.GetBulgeAt(i), angle = 4 * Math.Atan(Math.Abs(bulge));
                alignment.entityData.Add(bulge == 0 ? FixedLine(a, b) : FixedArc(a, b, a.GetDistanceTo(b) / (2 * Math.Sin(angle / 2)), angle, bulge < 0));
            }
            var id = db.AddObject(alignment, db.ModelSpaceId);
            alignment.LayerId = layerId;
            ta.AddNewlyCreatedDBObject(alignment, true);
            if (polylineOptions.EraseExistingEntities)
                ta.GetObject(polyline.ObjectId, OpenMode.ForWrite).Erase();
            return id;
        }
    }
}
