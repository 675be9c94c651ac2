/*
 * Wraps a Civil 3D pipe as a report item of type "Haltung". GetGeometryContent emits three rows:
 * the start point, the end point and a total. The two point rows carry the outer diameter rounded
 * to three places and the number of any COGO point returned for that location. The total row,
 * GetValue and GetMeasurements all report the same 3D centre-to-centre length, rounded to three
 * places.
 */
using Autodesk.AutoCAD.DatabaseServices;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;

namespace GaebImport.Model.Common
{
    internal class PipeObject : ObjectInformation
    {
        public PipeObject(DBObject _Object) : base(_Object) {}
        public override string GetGaebType()
        {
            return "Haltung";
        }

        /// <summary>
        /// type and unit are never read, so every pipe gets the same three-row layout whatever the
        /// caller passes. Object is cast to Pipe, so a wrapper around any other object fails at
        /// that cast.
        /// </summary>
        public override List<GeometryInformation> GetGeometryContent(Transaction ta, string type= "", string unit="", double elevation = double.NaN)
        {
            List<GeometryInformation> geometryInformations = new List<GeometryInformation>();
            Pipe pipe = (Pipe)Object;
            List<SegmentInformation> segmentInformations = new List<SegmentInformation>();

            // When the lookup returns null, the row name stays an empty string rather than null.
            CogoPoint cogoPoint = Doc.ContainsCogoPtWithLoc(pipe.StartPoint);
            String name = "";
            if(cogoPoint != null)
            {
                name = cogoPoint.PointNumber.ToString();
            }
            // The start row has nothing before it, so its distance is NaN.
            var gloI = new SegmentInformation(pipe.StartPoint, name,
                Math.Round(pipe.OuterDiameterOrWidth,3).ToString(), double.NaN,"", elevation);
            segmentInformations.Add(gloI);

            CogoPoint cogoPoint2 = Doc.ContainsCogoPtWithLoc(pipe.EndPoint);
            String name2 = "";
            if (cogoPoint2 != null)
            {
                name2 = cogoPoint2.PointNumber.ToString();
            }
            // The end row's distance is the straight span from start to end, rounded to three
            // places. For example, start (0,0,0) and end (3,4,0) give 5.
            var gloI2 = new SegmentInformation(pipe.EndPoint, name2, 
                Math.Round(pipe.OuterDiameterOrWidth,3).ToString(),
                Math.Round(pipe.EndPoint.DistanceTo(pipe.StartPoint),3),"",elevation);
            segmentInformations.Add(gloI2);

            // The total is keyed by report type and object handle and uses Length3DCenterToCenter,
            // a separate property from the straight distance on the end row.
            var totI = new SegmentInformation(GetReportType() + ":" + pipe.ObjectId.Handle.Value, $"Länge[m]:",Math.Round(pipe.Length3DCenterToCenter, 3), "");
            segmentInformations.Add(totI);
            var genGeom = new GeometryInformation(segmentInformations);
            geometryInformations.Add(genGeom);
            return geometryInformations;
        }

        /// <summary>
        /// Midpoint of the straight chord between the end points: start (0,0,0) and end (10,4,2)
        /// give (5,2,1).
        /// </summary>
        public override Point3d GetLocation()
        {
            Pipe pipe = (Pipe)Object;
            var vector = pipe.StartPoint.GetVectorTo(pipe.EndPoint);
            return pipe.StartPoint + (vector * 0.5);
        }

        public override string GetMeasurements()
        {
            return Math.Round(((Pipe)Object).Length3DCenterToCenter, 3).ToString() + " m";
        }

        public override string GetName()
        {
            // The pipe is cast to Part to read the name of the network it belongs to.
            return ((Part)((Pipe)Object)).NetworkName;
        }

        public override string GetReportType()
        {
            return "Haltung";
        }

        public override double GetValue()
        {
            return Math.Round(((Pipe)Object).Length3DCenterToCenter,3);
        }
    }
}
