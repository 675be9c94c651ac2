/*
 * Wraps a 3D polyline as a "Linie" report item and builds the same row layout as the 2D variant:
 * vertex rows with distances to the previous vertex, a closing row when the polyline is closed,
 * and a total row chosen by Type and Unit. Unlike the 2D case, each vertex keeps its own Z.
 * Vertices are read in two possible passes: first by opening ids through the transaction, then, if
 * that throws, by enumerating vertex objects directly. Lengths are rounded to three places.
 */
using Autodesk.AutoCAD.DatabaseServices;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;

namespace GaebImport.Model.Common
{
    public class PolyLine3dObject : ObjectInformation
    {
        public PolyLine3dObject(DBObject _Object) : base(_Object) { }

        /// <summary>
        /// An open polyline is placed at half its length along the curve. A closed one is placed at
        /// the centre of its 3D bounding box; for example, extents (0,0,0)-(6,2,4) give (3,1,2).
        /// </summary>
        override public Point3d GetLocation()
        {
            Polyline3d polyline = (Polyline3d)Object;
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
            return Math.Round(((Polyline3d)Object).Length, 3).ToString() + " m";
        }

        /// <summary>
        /// The result is one GeometryInformation that holds every row, so the returned list has a
        /// single entry.
        /// </summary>
        public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type, string Unit, double elevation)
        {
            List<GeometryInformation> geometryInformations = new List<GeometryInformation>();
            List<SegmentInformation> segmentInformations = new List<SegmentInformation>();
            Polyline3d polyline = (Polyline3d)Object;
            Point3d lastCord = new Point3d();
            // set stays true only if the id-based pass finishes without any exception. Otherwise
            // the direct enumeration below runs.
            bool set = true;
            try
            {
                foreach (ObjectId vertexId in polyline)
                    {
                    // Each vertex id is opened read-only through ta, which must be an active
                    // transaction on the drawing.
                    PolylineVertex3d v = (PolylineVertex3d)ta.GetObject(vertexId, OpenMode.ForRead);
                    // The vertex position is used as is, including its own Z value, so distances
                    // here are true 3D distances.
                    Point3d cord = v.Position;
                    CogoPoint cogoPoint = Doc.ContainsCogoPtWithLoc(cord);
                    String name = "";
                    if(cogoPoint != null)
                    {
                        uint b = cogoPoint.PointNumber;
                        name = b.ToString();
                    }
                    SegmentInformation segmentInformation;
                    // The first row gets NaN as its distance. Later rows get the rounded 3D
                    // distance to the previous vertex; for example, (0,0,0) followed by (1,2,2)
                    // gives 3.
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
            }
            catch
            {
                set = false;
            }
            if (!set)
            {
                // The second pass enumerates the polyline directly as PolylineVertex3d objects and
                // builds rows by the same rules. An exception here only ends the pass, and the
                // closing and total rows below are still built.
                try
                {
                    foreach (PolylineVertex3d v in polyline)
                    {
                        Point3d _pos = v.Position;
                        Point3d cord = _pos;
                        CogoPoint cogoPoint = Doc.ContainsCogoPtWithLoc(cord);
                        String name = "";
                        if (cogoPoint != null)
                        {
                            uint b = cogoPoint.PointNumber;
                            name = b.ToString();
                        }
                        SegmentInformation segmentInformation;
                        if (lastCord == Point3d.Origin)
                        {
                            segmentInformation = new SegmentInformation(cord, name, "", double.NaN, "", elevation);
                        }
                        else
                        {
                            segmentInformation = new SegmentInformation(cord, name, "", Math.Round(cord.DistanceTo(lastCord), 3), "", elevation);
                        }
                        lastCord = cord;
                        segmentInformations.Add(segmentInformation);
                    }
                }
                catch
                {
                }
            }
            // A closed polyline gets a final row at its start point. Its distance runs from the
            // last vertex read back to the start.
            if (polyline.Closed)
            {
                CogoPoint cogoPoint = Doc.ContainsCogoPtWithLoc(polyline.StartPoint);
                String name = "";
                if (cogoPoint != null)
                {
                    uint b = cogoPoint.PointNumber;
                    name = b.ToString();
                }
                var gloI = new SegmentInformation(polyline.StartPoint, name, "",
                    Math.Round(polyline.StartPoint.DistanceTo(lastCord), 3),"", elevation);
                segmentInformations.Add(gloI);
            }
            SegmentInformation totI;
            // If both Type and Unit are blank, the total is "Polylinie3D:<handle>" with
            // "Länge[m]:". Unit "Länge[m]" uses the caller's Type and the handle. Unit
            // "Fläche[m²]" reports the length under the bare report type with no handle.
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
                // Any other unit leaves out the total row altogether.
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
        /// The same rounded length as the total row and GetMeasurements.
        /// </summary>
        public override double GetValue()
        {
            return Math.Round(((Polyline3d)Object).Length, 3);
        }

        public override string GetReportType()
        {
            return "Polylinie3D";
        }

        public override string GetName()
        {
            return ((Polyline3d)Object).Layer;
        }
    }
}
