/*
 * Wraps an AutoCAD 3D solid for the report and GAEB export, using its mass properties. The
 * centroid serves as the location, and the volume, rounded to three places, serves as both value
 * and measurement. GetGeometryContent emits one block with a centroid row and a handle row, and
 * the entity's layer doubles as its name.
 */
using System;
using System.Collections.Generic;

namespace GaebImport.Model.Common
{
    public class Solid3DOject : ObjectInformation
    {
        public Solid3DOject(Autodesk.AutoCAD.DatabaseServices.DBObject _Object) : base(_Object)
        { }

        public override string GetGaebType()
        {
            return "Volumen";
        }

        public override List<ReportHelper.Model.GeometryInformation> GetGeometryContent(Autodesk.AutoCAD.DatabaseServices.Transaction ta, string type = "", string unit = "", double elevation = double.NaN)
        {
            List<ReportHelper.Model.GeometryInformation> geoCont = new List<ReportHelper.Model.GeometryInformation>();
            Autodesk.AutoCAD.DatabaseServices.Solid3d solid3d = (Autodesk.AutoCAD.DatabaseServices.Solid3d)Object;
            List<ReportHelper.Model.SegmentInformation> segInfoLst = new List<ReportHelper.Model.SegmentInformation>();
            // Falls back to the origin when the solid reference is null. The centroid's own Z is
            // passed as the elevation below, so the elevation argument is not used for solids.
            Autodesk.AutoCAD.Geometry.Point3d location = solid3d?.MassProperties.Centroid ?? new Autodesk.AutoCAD.Geometry.Point3d();
            // The volume appears twice, once as text and once as a number, and the layer name
            // fills the field that the pipe and structure wrappers leave empty.
            ReportHelper.Model.SegmentInformation segInfo = new ReportHelper.Model.SegmentInformation(
                location,
                "",
                GetValue().ToString(),
                GetValue(),
                solid3d.Layer,
                location.Z);
            segInfoLst.Add(segInfo);

            // Here the "Volumen[m3]:" label is passed as the last argument, after the volume, and
            // the report type is "Volumenobjekt" rather than the GAEB type "Volumen".
            ReportHelper.Model.SegmentInformation segInfoHandle = new ReportHelper.Model.SegmentInformation(
                GetReportType() + ":" + solid3d.ObjectId.Handle.Value.ToString(),
                "",
                GetValue(),
                "Volumen[m3]:");
            segInfoLst.Add(segInfoHandle);

            ReportHelper.Model.GeometryInformation geometryInformation = new ReportHelper.Model.GeometryInformation(segInfoLst);
            geoCont.Add(geometryInformation);
            return geoCont;
        }

        public override Autodesk.AutoCAD.Geometry.Point3d GetLocation()
        {
            Autodesk.AutoCAD.DatabaseServices.Solid3d solid3d = (Autodesk.AutoCAD.DatabaseServices.Solid3d)Object;
            return solid3d?.MassProperties.Centroid ?? new Autodesk.AutoCAD.Geometry.Point3d();
        }

        public override string GetMeasurements()
        {
            Autodesk.AutoCAD.DatabaseServices.Solid3d solid3d = (Autodesk.AutoCAD.DatabaseServices.Solid3d)Object;
            return Math.Round(solid3d?.MassProperties.Volume ?? 0, 3).ToString() + " m3";
        }

        public override string GetName()
        {
            return ((Autodesk.AutoCAD.DatabaseServices.Entity)(Autodesk.AutoCAD.DatabaseServices.Solid3d)Object).Layer;
        }

        public override string GetReportType()
        {
            return "Volumenobjekt";
        }

        public override double GetValue()
        {
            Autodesk.AutoCAD.DatabaseServices.Solid3d solid3d = (Autodesk.AutoCAD.DatabaseServices.Solid3d)Object;
            return Math.Round(solid3d?.MassProperties.Volume ?? 0, 3);
        }
    }
}
