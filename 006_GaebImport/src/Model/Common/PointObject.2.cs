/*
 * Wraps a Civil 3D COGO point as a counted report item. GetValue is always 1, so each point adds
 * exactly one piece. GetName returns the raw description and GetMeasurements returns the point
 * number. GetGeometryContent produces one location row and one total row, and the total's key and
 * label depend on whether the caller supplied a type and unit.
 */
using Autodesk.AutoCAD.DatabaseServices;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;

namespace GaebImport.Model.Common
{
    public class PointObject : ObjectInformation
    {
        public PointObject(DBObject _Object) : base(_Object) { }

        override public Point3d GetLocation()
        {
            return ((CogoPoint)Object).Location;
        }

        public override string GetGaebType()
        {
            return "Punkt";
        }

        public override string GetMeasurements()
        {
            return ((CogoPoint)Object).PointNumber.ToString();
        }

        /// <summary>
        /// The location row carries the point number as its name and the raw description. Its third
        /// field is empty and its distance is NaN, because a single point has no predecessor.
        /// </summary>
        public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type, string Unit, double elevation)
        {
            List<GeometryInformation> geometryInformations = new List<GeometryInformation>();
            CogoPoint cogoPoint = ((CogoPoint)Object);
            List<SegmentInformation> segmentInformations = new List<SegmentInformation>();
            var gloI = new SegmentInformation(cogoPoint.Location, cogoPoint.PointNumber.ToString(), "", double.NaN, cogoPoint.RawDescription, elevation);
            segmentInformations.Add(gloI);
            SegmentInformation totI;
            // When both Type and Unit are blank, the total is keyed "Punkt:<handle>" and labelled
            // "Gesamt[Stück]:". Otherwise, for example, Type "Schacht" and Unit "Stk" give key
            // "Schacht:<handle>" and label "Stk:". If only one of the two is blank, the else
            // branch still runs and uses the blank value as it stands. The counted value is 1 in
            // every case.
            if (string.IsNullOrWhiteSpace(Type) && string.IsNullOrWhiteSpace(Unit))
            {
                totI = new SegmentInformation(GetReportType() + ":" + cogoPoint.ObjectId.Handle.Value, $"Gesamt[Stück]:", 1, "");
            }
            else
            {
                totI = new SegmentInformation(Type + ":" + cogoPoint.ObjectId.Handle.Value, $"{Unit}:", 1, "");
            }
            segmentInformations.Add(totI);
            var genGeom = new GeometryInformation(segmentInformations);
            geometryInformations.Add(genGeom);
            return geometryInformations;
        }

        /// <summary>
        /// Each point counts as one piece, matching the value on its total row.
        /// </summary>
        public override double GetValue()
        {
            return 1;
        }

        public override string GetReportType()
        {
            return "Punkt";
        }

        public override string GetName()
        {
            return ((CogoPoint)Object).RawDescription;
        }
    }
}
