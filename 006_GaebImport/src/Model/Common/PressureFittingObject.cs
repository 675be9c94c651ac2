/*
 * Wraps a Civil 3D pressure fitting so the report and GAEB export can treat it like other drawing
 * objects. It reports the fitting's network name, its insertion location, and a single geometry
 * segment at that location. The segment carries the number of a COGO point found at the same
 * location, or an empty string when none is found, plus the caller's elevation. Both the
 * measurement text and the numeric value are fixed at zero, so fittings are listed but never
 * measured.
 */
using GaebImport.ReportHelper.Model;
using System;
using System.Collections.Generic;
using AutoCAD.Extensions.Civil.DatabaseServices;
using GaebImport.Model.Common;

namespace GaebImport.Model.Common
{
    internal class PressureFittingObject : ObjectInformation
    {
        public PressureFittingObject(Autodesk.AutoCAD.DatabaseServices.DBObject _Object) : base(_Object)
        {}

        public override string GetGaebType()
        {
            return "Anschlussstüke";
        }

        public override List<GeometryInformation> GetGeometryContent(Autodesk.AutoCAD.DatabaseServices.Transaction ta, string type = "", string unit = "", double elevation = double.NaN)
        {
            List<GeometryInformation> geoCont = new List<GeometryInformation>();
            Autodesk.Civil.DatabaseServices.PressureFitting pressureFitting = (Autodesk.Civil.DatabaseServices.PressureFitting)Object;
            List<SegmentInformation> segInfoLst = new List<SegmentInformation>();

            // The lookup may yield null, so the point number is only filled in when a COGO point
            // is found at the fitting's location; otherwise the segment gets an empty string.
            Autodesk.Civil.DatabaseServices.CogoPoint cogo = Doc.ContainsCogoPtWithLoc(pressureFitting.Location);
            string cogoNumber = "";
            if (cogo != null)
            {
                cogoNumber = cogo.PointNumber.ToString();
            }

            // No size text and no label are passed, and the value comes from GetValue, which is 0
            // for every fitting.
            SegmentInformation segInfo = new SegmentInformation(
                pressureFitting.Location,
                cogoNumber,
                "",
                GetValue(),
                "",
                elevation);

            segInfoLst.Add(segInfo);
            GeometryInformation geometryInformation = new GeometryInformation(segInfoLst);
            geoCont.Add(geometryInformation);
            return geoCont;
        }

        public override Autodesk.AutoCAD.Geometry.Point3d GetLocation()
        {
            return ((Autodesk.Civil.DatabaseServices.PressureFitting)Object).Location;
        }

        public override string GetMeasurements()
        {
            Autodesk.Civil.DatabaseServices.PressureFitting pressureFitting = (Autodesk.Civil.DatabaseServices.PressureFitting)Object;
            return 0.ToString() + " m";
        }

        public override string GetName()
        {
            return ((Autodesk.Civil.DatabaseServices.PressurePart)(Autodesk.Civil.DatabaseServices.PressureFitting)Object).NetworkName;
        }

        public override string GetReportType()
        {
            return "Anschlussstüke";
        }

        public override double GetValue()
        {
            Autodesk.Civil.DatabaseServices.PressureFitting pressureFitting = (Autodesk.Civil.DatabaseServices.PressureFitting)Object;
            return Math.Round(0d);
        }
    }
}
