/*
 * Describes a hatch as an area for the GAEB report: the centre of its bounding box as the
 * location, its area rounded in m², and a geometry listing built from the hatch's associated
 * boundary objects, each described through GetObjectInformation.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using GaebImport.ReportHelper.Model;
using System;
using System.Collections.Generic;

namespace GaebImport.Model.Common
{
    class HatchObject : ObjectInformation
    {
        public HatchObject(DBObject _Object) : base(_Object)
        {
        }

        public override Point3d GetLocation()
        {
            var hatch = (Hatch)Object;
            var extends = hatch.GeometricExtents;
            var vector = extends.MinPoint.GetVectorTo(extends.MaxPoint);
            return extends.MinPoint + vector * 0.5;
        }

        public override string GetGaebType()
        {
            return "Fläche";
        }

        public override string GetMeasurements()
        {
            return Math.Round(((Hatch)Object).Area, 3) + " " + "m²";
        }

        public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type = "", string Unit = "", double elevation = double.NaN)
        {
            var Hatch = (Hatch)Object;
            Point3dCollection points3d = new Point3dCollection();
            var geometries = new List<GeometryInformation>();
            // All boundaries are merged into one GeometryInformation, and only the first geometry
            // that each boundary returns is used.
            geometries.Add(new GeometryInformation(new List<SegmentInformation>()));
            var associatedObjects = Hatch.GetAssociatedObjectIds();
            var count = 1;
            foreach (ObjectId IDObject in associatedObjects)
            {
                List<GeometryInformation> object3dInformation = new List<GeometryInformation>();
                // Boundaries are described with type Fläche, unit Fläche[m²] and the hatch
                // elevation. LineObject reacts to that unit by printing a plain Linie label
                // without a handle.
                object3dInformation = GetObjectInformation(ta.GetObject(IDObject, OpenMode.ForRead)).GetGeometryContent(ta, GetGaebType(), "Fläche[m²]", Hatch.Elevation);

                if (object3dInformation != null)
                {
                    geometries[0].SegmentInformation.AddRange(object3dInformation[0].SegmentInformation);
                }
                //Workaround for Hatch having multiple geometries within itself
                if (count != associatedObjects.Count)
                {
                    // Three empty segments separate one boundary from the next. Because count
                    // starts at 1, none follow the last boundary. Example with two boundaries: A's
                    // segments, three blanks, B's segments, then the closing blank and the area
                    // row.
                    geometries[0].SegmentInformation.Add(new SegmentInformation());
                    geometries[0].SegmentInformation.Add(new SegmentInformation());
                    geometries[0].SegmentInformation.Add(new SegmentInformation());
                }
                count++;
            }

            // The listing ends with a blank row and an area row rounded to three decimals. When
            // the hatch has no associated objects, these two rows are all it holds.
            geometries[0].SegmentInformation.Add(new SegmentInformation());
            geometries[0].SegmentInformation.Add(new SegmentInformation("Fläche", "Fläche[m²]", Math.Round(Hatch.Area, 3), ""));

            return geometries;
        }

        public override double GetValue()
        {
            return Math.Round(((Hatch)Object).Area, 3);
        }

        public override string GetReportType()
        {
            return "Schraffur";
        }

        public override string GetName()
        {
            var hatch = (Hatch)Object;
            return hatch.Layer;
        }
    }
}
