/*
 * Records one line-type drawing object for the report. It keeps the object's handle as ItemID, its
 * measured length, the geometry rows to print, a report type label, and a back link to the
 * GaebPosition that owns it.
 */
using Autodesk.AutoCAD.DatabaseServices;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;
using System.Collections.Generic;
using GaebImport.Model.Common;
using Autodesk.Civil.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace GaebImport.ReportHelper.Model
{
    public class GaebCurve
    {

        public string ItemID { get; set; }
        public double TotalLength { get; set; }
        public GaebPosition Position { get; set; }
        public List<GeometryInformation> ContentToAdd { get; set; }
        public string Type { get; set; }

        /// <summary>
        /// The value, geometry rows and report type each come from a separate
        /// ObjectInformation.GetObjectInformation call. ItemID is the decimal text of the object's
        /// Handle value.
        /// </summary>
        public GaebCurve(GaebPosition _Position, DBObject Object, Transaction ta)
        {
            Position = _Position;
            ItemID = Object.ObjectId.Handle.Value.ToString();
            TotalLength = ObjectInformation.GetObjectInformation(Object).GetValue();
            ContentToAdd = ObjectInformation.GetObjectInformation(Object).GetGeometryContent(ta, "", "");
            Type = ObjectInformation.GetObjectInformation(Object).GetReportType();
        }

        public override string ToString()
        {
            return ItemID;
        }
    }
}
