/*
 * Fallback wrapper for drawing objects with no specific handling. It reports "undefined" for both
 * types, an empty name and measurement, the origin as location and NaN as value.
 */
using System;
using System.Collections.Generic;

namespace GaebImport.Model.Common
{
    internal class UndefinedObject : ObjectInformation
    {
        public UndefinedObject(Autodesk.AutoCAD.DatabaseServices.DBObject _Object) : base(_Object)
        {}

        public override Autodesk.AutoCAD.Geometry.Point3d GetLocation()
        {
            return Autodesk.AutoCAD.Geometry.Point3d.Origin;
        }

        public override string GetGaebType()
        {
            return "undefined";
        }

        public override string GetMeasurements()
        {
            return "";
        }

        /// <summary>
        /// Returns null rather than an empty list, so callers must check for null before iterating
        /// the geometry.
        /// </summary>
        public override List<ReportHelper.Model.GeometryInformation> GetGeometryContent(Autodesk.AutoCAD.DatabaseServices.Transaction ta, string Type, string Unit, double elevation)
        {
            return null;
        }
        public override double GetValue()
        {
            return double.NaN;
        }

        public override string GetReportType()
        {
            return "undefined";
        }

        public override string GetName()
        {
            return "";
        }
    }
}
