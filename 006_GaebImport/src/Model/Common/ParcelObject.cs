/*
 * Describes a parcel as an area for the GAEB report. It is located at its centroid and named by
 * its parcel name rather than a layer. Its geometry listing reuses the description of its base
 * curve and appends the parcel area.
 */
using Autodesk.AutoCAD.DatabaseServices;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using GaebImport.ReportHelper.Model;
using System;
using System.Collections.Generic;

namespace GaebImport.Model.Common
{
    public class ParcelObject : ObjectInformation
    {
        public ParcelObject(DBObject _Object) : base(_Object)
        {
        }

        public override Point3d GetLocation()
        {
            var parcel = (Parcel)Object;
            return parcel.Centroid;
        }

        public override string GetGaebType()
        {
            return "Fläche";
        }

        public override string GetMeasurements()
        {
            return Math.Round(((Parcel)Object).Area, 3) + " " + "m²";
        }

        public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type = "", string Unit = "", double elevation = double.NaN)
        {
            var parcel = (Parcel)Object;
            var geometries = new List<GeometryInformation>();

            // Without a base curve the listing is empty. Otherwise the base curve is described
            // with type Parzelle and unit Fläche[m²], and the result must contain at least one
            // geometry, because rows are appended to its first entry.
            if (parcel.BaseCurve == null)
            {
                return geometries;
            }

            geometries = GetObjectInformation(parcel.BaseCurve).GetGeometryContent(ta, GetReportType(), "Fläche[m²]", double.NaN);

            // Two blank rows separate the boundary rows from the closing area row, which is
            // rounded to three decimals.
            geometries[0].SegmentInformation.Add(new SegmentInformation());
            geometries[0].SegmentInformation.Add(new SegmentInformation());

            geometries[0].SegmentInformation.Add(new SegmentInformation("Parzelle", "Fläche[m²]", Math.Round(parcel.Area, 3), ""));

            return geometries;
        }

        public override double GetValue()
        {
            return Math.Round(((Parcel)Object).Area, 3);
        }

        public override string GetReportType()
        {
            return "Parzelle";
        }

        public override string GetName()
        {
            return ((Parcel)Object).Name;
        }
    }
}
