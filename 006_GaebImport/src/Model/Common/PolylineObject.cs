/*
 * Wraps a lightweight polyline, which may mix straight and arc segments, as a "Linie" report item.
 * GetGeometryContent emits one row per vertex in order. Each row's distance is either the straight
 * span or the arc length from the previous row, and arc rows also carry the radius as text. The
 * count variable holds the index of the vertex behind the most recent row, and isClosed notes when
 * an arc already ended at the start point. These two decide the closing row. A total row, chosen
 * by Type and Unit as for the other polylines, follows.
 */
using Autodesk.AutoCAD.DatabaseServices;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;

namespace GaebImport.Model.Common
{
    public class PolyLineObject : ObjectInformation
    {
        public PolyLineObject(DBObject _Object) : base(_Object) { }

        /// <summary>
        /// An open polyline is placed at the point halfway along its length. A closed one is placed
        /// at the centre of its bounding box.
        /// </summary>
        override public Point3d GetLocation()
        {
            Polyline polyline = (Polyline)Object;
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
            return Math.Round(((Polyline)Object).Length, 3).ToString() + " m";
        }

        /// <summary>
        /// count is the index of the vertex whose row was added last. Distances for the next row
        /// are measured from that vertex, or along the arc that begins there.
        /// </summary>
        public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type, string Unit, double elevation)
        {
            List<GeometryInformation> geometryInformations = new List<GeometryInformation>();
            bool isClosed = false;
            List<SegmentInformation> segmentInformations = new List<SegmentInformation>();
            Polyline polyline = (Polyline)Object;
            int count = 0;
            for (int i = 0; i < polyline.NumberOfVertices; i++)
            {
                // Vertex i starts an arc segment. Its row carries the arc's start point and
                // radius, and an end-point row may follow.
                if (polyline.GetSegmentType(i) == SegmentType.Arc)
                {
                    CircularArc3d arc = polyline.GetArcSegmentAt(i);
                    // The CircularArc3d's start and end angles are shifted by its reference
                    // vector's angle in the arc plane, so the Arc entity spans the same sweep.
                    // Only that Arc's Length is read afterwards.
                    double ang = arc.ReferenceVector.AngleOnPlane(new Plane(arc.Center,arc.Normal));
                    Arc A = new Arc(arc.Center, arc.Normal, arc.Radius, arc.StartAngle + ang, arc.EndAngle + ang);
                    CogoPoint cogopoint = Doc.ContainsCogoPtWithLoc(arc.StartPoint);
                    String name = "";
                    if (cogopoint != null)
                    {
                        name = cogopoint.PointNumber.ToString();
                    }
                    SegmentInformation segmentInformation;
                    // The first vertex has no predecessor, so its distance is NaN.
                    if (i == 0)
                    {
                        segmentInformation =
                            new SegmentInformation(arc.StartPoint, name, Math.Round(arc.Radius, 3).ToString(),
                            double.NaN, "", elevation);
                    }
                    else
                    {
                        // If the segment behind the previous row is also an arc, the distance is
                        // that arc's length. Otherwise it is the straight distance to the vertex
                        // at count.
                        if (polyline.GetSegmentType(count) == SegmentType.Arc)
                        {
                            CircularArc3d carc = polyline.GetArcSegmentAt(count);
                            double cang = carc.ReferenceVector.AngleOnPlane(new Plane(carc.Center,carc.Normal));
                            Arc cA = new Arc(carc.Center, carc.Normal, carc.Radius, carc.StartAngle + ang, carc.EndAngle + ang);
                            segmentInformation =
                                new SegmentInformation(arc.StartPoint, name, Math.Round(arc.Radius, 3).ToString(),
                                Math.Round(cA.Length, 3), "", elevation);
                        }
                        else
                        {
                            segmentInformation =
                                new SegmentInformation(arc.StartPoint, name, Math.Round(arc.Radius, 3).ToString(),
                                Math.Round(arc.StartPoint.DistanceTo(polyline.GetPoint3dAt(count)),3), "", elevation);
                        }
                    }
                    segmentInformations.Add(segmentInformation);
                    // If the next segment is also an arc, its own start row will mark this arc's
                    // end. So no end row is written, and count moves to i.
                    if (polyline.GetSegmentType(i+1) == SegmentType.Arc)
                    {
                        count = i;
                        continue;
                    }
                    else
                    {
                        // i is advanced here so the loop does not emit the arc's end vertex a
                        // second time. Instead, that vertex's row is built below with the arc
                        // length as its distance. For example, with vertices V0, V1, V2, a line
                        // V0-V1 and then an arc V1-V2, the rows are V0 (NaN), V1 (|V0V1|) and V2
                        // (arc length).
                        i++;
                        // An arc that ends on the start point already closes the ring. Setting
                        // isClosed prevents a duplicate closing row after the loop.
                        if (arc.EndPoint == polyline.StartPoint)
                        {
                            isClosed = true;
                        }
                        CogoPoint cogopoint2 = Doc.ContainsCogoPtWithLoc(arc.EndPoint);
                        String name2 = "";
                        if (cogopoint2 != null)
                        {
                            name2 = cogopoint2.PointNumber.ToString();
                        }
                        // The end row's distance is the length of this arc, rounded to two places.
                        SegmentInformation segmentInformation2 =
                            new SegmentInformation(arc.EndPoint, name2, Math.Round(arc.Radius, 3).ToString(),
                            Math.Round(A.Length,2), "", elevation);
                        count = i;
                        segmentInformations.Add(segmentInformation2);
                    }
                }
                else
                {
                    // A straight vertex takes X and Y from the 2D point, with the polyline's
                    // Elevation as Z.
                    Point3d cord = new Point3d(polyline.GetPoint2dAt(i).X, polyline.GetPoint2dAt(i).Y, polyline.Elevation);
                    CogoPoint cogoPoint = Doc.ContainsCogoPtWithLoc(cord);
                    String name = "";
                    if (cogoPoint != null)
                    {
                        name = cogoPoint.PointNumber.ToString();
                    }
                    SegmentInformation segmentInformation;
                    if (i == 0)
                    {
                        segmentInformation =
                            new SegmentInformation(cord, name, "",
                            double.NaN, "", elevation);
                    } else
                    {
                        // The distance is the straight span to the vertex at count. For example,
                        // (0,0) after (3,4) gives 5.
                        segmentInformation =
                            new SegmentInformation(cord, name, "",
                            Math.Round(cord.DistanceTo(polyline.GetPoint3dAt(count)), 3), "", elevation);
                    }
                    count = i;
                    segmentInformations.Add(segmentInformation);
                }
            }
            // Closed polylines whose ring was not already closed by an arc get a final row at the
            // start point.
            if (polyline.Closed && !isClosed)
            {
                CogoPoint cogoPoint = Doc.ContainsCogoPtWithLoc(polyline.StartPoint);
                String name = "";
                if (cogoPoint != null)
                {
                    name = cogoPoint.PointNumber.ToString();
                }
                SegmentInformation gloI;
                // If the last segment is an arc, the closing distance is its length and the radius
                // is written unrounded. Otherwise the closing distance is the straight span from
                // the vertex at count back to the start.
                if (polyline.GetSegmentType(count) == SegmentType.Arc)
                {
                    CircularArc3d arc = polyline.GetArcSegmentAt(count);
                    double ang = arc.ReferenceVector.AngleOnPlane(new Plane(arc.Center, arc.Normal));
                    Arc A = new Arc(arc.Center, arc.Normal, arc.Radius, arc.StartAngle + ang, arc.EndAngle + ang);
                    gloI = new SegmentInformation(polyline.StartPoint, name,
                        arc.Radius.ToString(), Math.Round(A.Length, 3),"", elevation);
                }
                else
                {
                    gloI = new SegmentInformation(polyline.StartPoint, name, "",
                    Math.Round(polyline.StartPoint.DistanceTo(polyline.GetPoint3dAt(count)), 3),"", elevation);
                }
                segmentInformations.Add(gloI);
            }
            SegmentInformation totI;
            // If both Type and Unit are blank, the total is "Polylinie:<handle>" with "Länge[m]:".
            // Unit "Länge[m]" uses the caller's Type and the handle. Unit "Fläche[m²]" reports
            // length under the bare report type with no handle.
            if (string.IsNullOrWhiteSpace(Type) && string.IsNullOrWhiteSpace(Unit))
            {
                totI = new SegmentInformation(GetReportType() + ":" + polyline.ObjectId.Handle.Value, $"Länge[m]:", Math.Round(polyline.Length, 3), "");
            }
            else if(Unit == "Länge[m]")
            {
                totI = new SegmentInformation(Type + ":" + polyline.ObjectId.Handle.Value, $"{Unit}:", Math.Round(polyline.Length, 3), "");
            }
            else if (Unit == "Fläche[m²]")
            {
                totI = new SegmentInformation(GetReportType(),$"Länge[m]:", Math.Round(polyline.Length, 3), "");
            } else
            {
                // Any other unit produces no total row.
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
        /// Polyline.Length includes arc segments along their curve, rounded to three places as on
        /// the total row.
        /// </summary>
        public override double GetValue()
        {
            return Math.Round(((Polyline)Object).Length, 3);
        }

        public override string GetReportType()
        {
            return "Polylinie";
        }

        public override string GetName()
        {
            return ((Polyline)Object).Layer;
        }
    }
}
