/*
 * Wraps a Civil 3D network structure for the report and GAEB export. Its location is the
 * structure's insertion point, and its value and measurement are the diameter or width rounded to
 * three places. GetGeometryContent emits one block with a location row, which also carries the
 * height as text and a matching COGO point number if one exists. A handle row labelled as a width
 * follows it.
 */
using AutoCAD.Extensions.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;
using System;
using System.Collections.Generic;

namespace GaebImport.Model.Common
{
    internal class StructureObject : ObjectInformation
    {
        public StructureObject(Autodesk.AutoCAD.DatabaseServices.DBObject _Object) : base(_Object)
        {}

        public override string GetGaebType()
        {
            return "Schächte/Bauwerke";
        }

        public override List<GeometryInformation> GetGeometryContent(Autodesk.AutoCAD.DatabaseServices.Transaction ta, string type = "", string unit = "", double elevation = double.NaN)
        {
            List<GeometryInformation> geoCont = new List<GeometryInformation>();
            Autodesk.Civil.DatabaseServices.Structure structure = (Autodesk.Civil.DatabaseServices.Structure)Object;
            List<SegmentInformation> segInfoLst = new List<SegmentInformation>();

            // A null result leaves the point number empty instead of failing.
            Autodesk.Civil.DatabaseServices.CogoPoint cogo = Doc.ContainsCogoPtWithLoc(structure.Location);
            string cogoNumber = "";
            if (cogo != null)
            {
                cogoNumber = cogo.PointNumber.ToString();
            }

            // The text field holds the height while the numeric value holds the diameter or width,
            // e.g. a height of 2.4567 gives "2.457" next to a width of 1.0.
            SegmentInformation segInfo = new SegmentInformation(
                structure.Location,
                cogoNumber,
                Math.Round(structure.Height, 3).ToString(),
                GetValue(),
                "",
                elevation);

            segInfoLst.Add(segInfo);

            SegmentInformation segInfoHandle = new SegmentInformation(
                GetReportType() + ":" + structure.ObjectId.Handle.Value.ToString(),
                "Breite[m]:",
                GetValue(),
                "");
            segInfoLst.Add(segInfoHandle);

            GeometryInformation geometryInformation = new GeometryInformation(segInfoLst);
            geoCont.Add(geometryInformation);
            return geoCont;
        }

        public override Autodesk.AutoCAD.Geometry.Point3d GetLocation()
        {
            return ((Autodesk.Civil.DatabaseServices.Structure)Object).Location;
        }

        public override string GetMeasurements()
        {
            Autodesk.Civil.DatabaseServices.Structure structure = (Autodesk.Civil.DatabaseServices.Structure)Object;
            return Math.Round(structure.DiameterOrWidth, 3).ToString() + " m";
        }

        public override string GetName()
        {
            // NetworkName is read through the Part base type.
            return ((Autodesk.Civil.DatabaseServices.Part)(Autodesk.Civil.DatabaseServices.Structure)Object).NetworkName;
        }

        public override string GetReportType()
        {
            return "Schächte/Bauwerke";
        }

        public override double GetValue()
        {
            // Uses the same rounding as GetMeasurements, without the unit suffix.
            return Math.Round(((Autodesk.Civil.DatabaseServices.Structure)Object).DiameterOrWidth, 3);
        }
    }
}
