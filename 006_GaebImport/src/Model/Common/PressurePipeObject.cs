/*
 * Wraps a Civil 3D pressure pipe for the report and GAEB export. GetGeometryContent builds one
 * geometry block with three segments in a fixed order: the start point, the end point, and a
 * labelled row keyed by the object's handle that carries the pipe length. The start and end rows
 * each take the number of a COGO point at that end when one exists, and both carry the outer
 * diameter rounded to three places. The length, the value and the measurement text all come from
 * the straight distance between start and end.
 */
using AutoCAD.Extensions.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;
using System;
using System.Collections.Generic;

namespace GaebImport.Model.Common
{
    internal class PressurePipeObject : ObjectInformation
    {
        public PressurePipeObject(Autodesk.AutoCAD.DatabaseServices.DBObject _Object) : base(_Object)
        {}

        public override string GetGaebType()
        {
            return "Druckleitung";
        }

        public override List<GeometryInformation> GetGeometryContent(Autodesk.AutoCAD.DatabaseServices.Transaction ta, string type = "", string unit = "", double elevation = double.NaN)
        {
            List<GeometryInformation> geoCont = new List<GeometryInformation>();
            Autodesk.Civil.DatabaseServices.PressurePipe pressurePipe = (Autodesk.Civil.DatabaseServices.PressurePipe)Object;
            List<SegmentInformation> segInfoLst = new List<SegmentInformation>();

            Autodesk.Civil.DatabaseServices.CogoPoint cogoStart = Doc.ContainsCogoPtWithLoc(pressurePipe.StartPoint);
            string cogoStartNumber = "";
            if (cogoStart != null)
            {
                cogoStartNumber = cogoStart.PointNumber.ToString();
            }
            // The start row carries NaN as its value and only the end row carries the length, e.g.
            // start (0,0,0) and end (3,4,0) give 5 on the end row.
            SegmentInformation segInfoStart = new SegmentInformation(
                pressurePipe.StartPoint, 
                cogoStartNumber,
                Math.Round(pressurePipe.OuterDiameter, 3).ToString(),
                double.NaN,
                "",
                elevation);

            segInfoLst.Add(segInfoStart);

            Autodesk.Civil.DatabaseServices.CogoPoint cogoEnd = Doc.ContainsCogoPtWithLoc(pressurePipe.EndPoint);
            string cogoEndNumber = "";
            if (cogoEnd != null)
            {
                cogoEndNumber = cogoEnd.PointNumber.ToString();
            }
            SegmentInformation segInfoEnd = new SegmentInformation(
                pressurePipe.EndPoint, 
                cogoEndNumber,
                Math.Round(pressurePipe.OuterDiameter, 3).ToString(),
                Math.Round(pressurePipe.EndPoint.DistanceTo(pressurePipe.StartPoint), 3),
                "",
                elevation);
            segInfoLst.Add(segInfoEnd);

            // The handle's numeric Value is written in decimal after the report type, giving
            // "Druckleitung:" followed by the digits, with the label "Länge[m]:" and the rounded
            // length from GetValue.
            SegmentInformation segInfoHandle = new SegmentInformation(
                GetReportType() + ":" + pressurePipe.ObjectId.Handle.Value.ToString(),
                "Länge[m]:",
                GetValue(),
                "");
            segInfoLst.Add(segInfoHandle);

            GeometryInformation geometryInformation = new GeometryInformation(segInfoLst);
            geoCont.Add(geometryInformation);
            return geoCont;
        }

        public override Autodesk.AutoCAD.Geometry.Point3d GetLocation()
        {
            Autodesk.Civil.DatabaseServices.PressurePipe pressurePipe = (Autodesk.Civil.DatabaseServices.PressurePipe)Object;
            // Midpoint of the straight line between the ends: start (0,0,0) and end (3,4,0) give
            // (1.5,2,0).
            Autodesk.AutoCAD.Geometry.Vector3d assetLayer1Dir = pressurePipe.StartPoint.GetVectorTo(pressurePipe.EndPoint);
            return pressurePipe.StartPoint + (assetLayer1Dir * 0.5);
        }

        public override string GetMeasurements()
        {
            Autodesk.Civil.DatabaseServices.PressurePipe pressurePipe = (Autodesk.Civil.DatabaseServices.PressurePipe)Object;
            // Rounded to three places and suffixed with " m"; GetValue returns the same distance
            // as a number.
            return Math.Round(pressurePipe.StartPoint.DistanceTo(pressurePipe.EndPoint), 3).ToString() + " m";
        }

        public override string GetName()
        {
            return ((Autodesk.Civil.DatabaseServices.PressurePart)(Autodesk.Civil.DatabaseServices.PressurePipe)Object).NetworkName;
        }

        public override string GetReportType()
        {
            return "Druckleitung";
        }

        public override double GetValue()
        {
            Autodesk.Civil.DatabaseServices.PressurePipe pressurePipe = (Autodesk.Civil.DatabaseServices.PressurePipe)Object;
            return Math.Round(pressurePipe.StartPoint.DistanceTo(pressurePipe.EndPoint), 3);
        }
    }
}
