/*
 * Describes a Civil 3D feature line for the GAEB report: a marker location, its 3D length rounded
 * to metres, and report geometry taken from its base curve through the type dispatch in
 * GetObjectInformation.
 */
using Autodesk.AutoCAD.DatabaseServices;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;
using System;
using System.Collections.Generic;

namespace GaebImport.Model.Common
{
    public class FeatureLineObject:ObjectInformation
    {
        public FeatureLineObject(DBObject _Object):base(_Object)
        {
        }

        public override Point3d GetLocation()
        {
            var line = (FeatureLine)Object;
            var location = new Point3d();
            // An open line is marked at the point halfway along its 3D length. A closed line
            // instead uses the centre of its bounding box, the midpoint of Min and Max.
            if (!line.Closed)
            {
               location = line.GetPointAtDist(line.Length3D/2);
            }
            else
            {
                var extends = line.GeometricExtents;

                var vector = extends.MinPoint.GetVectorTo(extends.MaxPoint);
                location = extends.MinPoint + vector*.5;
            }

            return location;
        }

        public override string GetGaebType()
        {
           return "Linie";
        }

        public override string GetMeasurements()
        {
            // Rounds to three decimals and appends the unit, so 12.34567 gives 12.346 m. The
            // number is formatted with the current culture.
            return Math.Round(((FeatureLine)Object).Length3D,3) + " " + "m";
        }

        public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type = "", string Unit = "", double elevation = double.NaN)
        {
            var line = (FeatureLine)Object;
            Point3dCollection points3d = new Point3dCollection();
            var geometries = new List<GeometryInformation>();

            points3d = line.GetPoints(FeatureLinePointType.ElevationPoint);

            // The base curve is described with the label Elementkante and the unit Länge[m]. Any
            // exception is swallowed and the empty list is returned, so callers must handle zero
            // geometries.
            try
            {
                geometries = GetObjectInformation(line.BaseCurve).GetGeometryContent(ta, GetReportType(), "Länge[m]", elevation);
            }
            catch { } 
            
            return geometries;
        }

        public override double GetValue()
        {
            return Math.Round(((FeatureLine)Object).Length3D,3);
        }

        public override string GetReportType()
        {
            return "Elementkante";
        }

        /// <summary>
        /// The layer serves as the display name.
        /// </summary>
        public override string GetName()
        {
            var featureLine = (FeatureLine)Object;
            return featureLine.Layer;
        }
    }
}
