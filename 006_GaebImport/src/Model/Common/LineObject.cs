/*
 * Describes a line for the GAEB report: its midpoint as the location, its length rounded in
 * metres, and a three-row geometry listing of start point, end point and a length label. Callers
 * that delegate to curves pass their own type and unit to shape that label.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;
using System;
using System.Collections.Generic;

namespace GaebImport.Model.Common
{
    public class LineObject : ObjectInformation
    {
        public LineObject(DBObject _Object) : base(_Object)
        {
        }

        public override Point3d GetLocation()
        {
            var line = (Line)Object;
            return line.GetPointAtDist(line.Length / 2);
        }

        public override string GetGaebType()
        {
            return "Linie";
        }

        public override string GetMeasurements()
        {
            return Math.Round(((Line)Object).Length, 3) + " " + "m";
        }

        public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type = "", string Unit = "", double elevation = double.NaN)
        {
            var geometries = new List<GeometryInformation>();
            var line = (Line)Object;

            var segmentationInformation = new List<SegmentInformation>();
            // A start or end point that coincides with a COGO point takes that point's number;
            // otherwise the number stays empty. The start row carries NaN as its distance, and the
            // end row carries the rounded distance from start to end. Both rows carry the
            // elevation passed in, which is NaN by default.
            var start = Doc.ContainsCogoPtWithLoc(line.StartPoint);
            string startnumber = "";
            if (start != null)
            {
                startnumber = start.PointNumber.ToString();
            }
            SegmentInformation startSegment = new SegmentInformation(line.StartPoint, startnumber, "", double.NaN, "", elevation);
            segmentationInformation.Add(startSegment);

            var end = Doc.ContainsCogoPtWithLoc(line.EndPoint);
            string endNumber = "";
            if (end != null)
            {
                endNumber = end.PointNumber.ToString();
            }
            SegmentInformation endSegment = new SegmentInformation(line.EndPoint, endNumber, "", Math.Round(line.EndPoint.DistanceTo(line.StartPoint), 3), "", elevation);
            segmentationInformation.Add(endSegment);


            SegmentInformation length;
            // There are three label forms. With no type and no unit, the label is Linie:handle
            // with Länge[m]:. For an area boundary, with unit Fläche[m²], it is just Linie with no
            // handle. Otherwise the caller's type and unit are used. Example: handle value 418
            // with type Elementkante and unit Länge[m] gives Elementkante:418 and Länge[m]:. The
            // handle is printed in decimal from Handle.Value.
            if (string.IsNullOrWhiteSpace(Type) && string.IsNullOrWhiteSpace(Unit))
            {
                length = new SegmentInformation(GetReportType() + ":" + line.ObjectId.Handle.Value.ToString(), "Länge[m]:", Math.Round(line.Length, 3), "");
            }
            else if (Unit == "Fläche[m²]")
            {
                length = new SegmentInformation(GetReportType(), "Länge[m]:", Math.Round(line.Length, 3), "");
            }
            else
            {
                length = new SegmentInformation(Type + ":" + line.ObjectId.Handle.Value.ToString(), Unit + ":", Math.Round(line.Length, 3), "");
            }

            segmentationInformation.Add(length);

            GeometryInformation geometry = new GeometryInformation(segmentationInformation);
            geometries.Add(geometry);

            return geometries;
        }

        public override double GetValue()
        {
            return Math.Round(((Line)Object).Length, 3);
        }

        public override string GetReportType()
        {
            return "Linie";
        }

        public override string GetName()
        {
            return ((Line)Object).Layer;
        }
    }
}
