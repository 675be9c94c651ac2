/*
 * Wraps a 2D polyline as a "Linie" report item. GetGeometryContent walks the vertices in order and
 * emits one row per vertex with the distance to the previous vertex. For a closed polyline it
 * appends a closing row back to the start point. It then adds a total row whose form depends on
 * the Type and Unit the caller passes. Lengths are rounded to three places throughout, and GetName
 * returns the layer.
 */
using Autodesk.AutoCAD.DatabaseServices;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;

namespace GaebImport.Model.Common
{
    public class PolyLine2dObject : ObjectInformation
    {
        public PolyLine2dObject(DBObject _Object) : base(_Object) { }

        /// <summary>
        /// An open polyline is placed at the point halfway along its length. A closed one is placed
        /// at the centre of its bounding box; for example, extents (0,0)-(4,2) give (2,1).
        /// </summary>
        override public Point3d GetLocation()
        {
            Polyline2d polyline = (Polyline2d)Object;
            Point3d locPoint = new Point3d();
            if (!polyline.Closed)
            {
                locPoint = polyline.GetPointAtDist(polyline.Length / 2.0);
            }
            else
            {
                Extents3d extents = polyline.GeometricExtents;
                var vector = extents.MinPoint.GetVectorTo(extents.MaxPoint);
                locPoint = extents.MinPoint + (vector * 0.5);
            }
            return locPoint;
        }

        public override string GetGaebType()
        {
            return "Linie";
        }

        public override string GetMeasurements()
        {
            return Math.Round(((Polyline2d)Object).Length, 3).ToString() + " m";
        }

        /// <summary>
        /// Row order is: vertex rows, then an optional closing row, then an optional total row.
        /// Everything goes into a single GeometryInformation, so the returned list always holds one
        /// entry.
        /// </summary>
        public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type, string Unit, double elevation)
        {
            List<GeometryInformation> geometryInformations = new List<GeometryInformation>();
            List<SegmentInformation> segmentInformations = new List<SegmentInformation>();
            Polyline2d polyline = (Polyline2d)Object;
            Point3d lastCord = new Point3d();
            // The polyline yields vertex ids rather than vertices, so each id is opened through
            // ta. The caller's transaction must therefore still be active.
            foreach (ObjectId vertexId in polyline)
            {
                Vertex2d v = (Vertex2d)ta.GetObject(vertexId, OpenMode.ForRead);
                // The vertex keeps its X and Y, but Z is replaced by the polyline's Elevation.
                // COGO lookup and distances both use this point.
                Point3d cord = new Point3d(v.Position.X, v.Position.Y, polyline.Elevation);
                CogoPoint cogoPoint = Doc.ContainsCogoPtWithLoc(cord);
                String name = "";
                if (cogoPoint != null)
                {
                    name = cogoPoint.PointNumber.ToString();
                }
                SegmentInformation segmentInformation;
                // lastCord starts at the origin, so the first vertex gets NaN as its distance.
                // Every later vertex gets the rounded distance to the previous one; for example,
                // (0,0) followed by (3,4) gives 5.
                if (lastCord == Point3d.Origin)
                {
                    segmentInformation =
                        new SegmentInformation(cord, name, "",
                        double.NaN, "", elevation);
                }
                else
                {
                    segmentInformation =
                        new SegmentInformation(cord, name, "",
                        Math.Round(cord.DistanceTo(lastCord), 3), "", elevation);
                }
                lastCord = cord;
                segmentInformations.Add(segmentInformation);
            }
            // A closed polyline repeats its start point as the last row. The distance on that row
            // runs from the final vertex back to the start, closing the ring.
            if (polyline.Closed)
            {
                CogoPoint cogoPoint = Doc.ContainsCogoPtWithLoc(polyline.StartPoint);
                String name = "";
                if (cogoPoint != null)
                {
                    name = cogoPoint.PointNumber.ToString();
                }
                var gloI = new SegmentInformation(polyline.StartPoint, name, "",
                    Math.Round(polyline.StartPoint.DistanceTo(lastCord), 3), "", elevation);
                segmentInformations.Add(gloI);
            }
            SegmentInformation totI;
            // If both Type and Unit are blank, the total is "Polylinie2D:<handle>" with
            // "Länge[m]:". Unit "Länge[m]" uses the caller's Type with the handle. Unit
            // "Fläche[m²]" still reports length, keyed only by report type with no handle.
            if (string.IsNullOrWhiteSpace(Type) && string.IsNullOrWhiteSpace(Unit))
            {
                totI = new SegmentInformation(GetReportType() + ":" + polyline.ObjectId.Handle.Value, $"Länge[m]:", Math.Round(polyline.Length, 3), "");
            }
            else if (Unit == "Länge[m]")
            {
                totI = new SegmentInformation(Type + ":" + polyline.ObjectId.Handle.Value, $"{Unit}:", Math.Round(polyline.Length, 3), "");
            }
            else if (Unit == "Fläche[m²]")
            {
                totI = new SegmentInformation(GetReportType(), $"Länge[m]:", Math.Round(polyline.Length, 3), "");
            }
            else
            {
                // Any other unit produces no total row. The result then ends with the vertex rows
                // or the closing row.
                totI = null;
            }
            if (totI != null)
            {
                segmentInformations.Add(totI);
            }
            var genGeom = new GeometryInformation(segmentInformations);
            geometryInformations.Add(genGeom);
            return geometryInformations;
        }

        /// <summary>
        /// The same rounded length that appears on the total row.
        /// </summary>
        public override double GetValue()
        {
            return Math.Round(((Polyline2d)Object).Length, 3);
        }

        public override string GetReportType()
        {
            return "Polylinie2D";
        }

        public override string GetName()
        {
            return ((Polyline2d)Object).Layer;
        }
    }
}
