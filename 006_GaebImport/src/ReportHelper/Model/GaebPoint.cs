/*
 * Records one point-type drawing object for the report. It keeps its handle as ItemID, a numeric
 * value from GetValue, geometry rows, a report type label, and a back link to the owning
 * GaebPosition.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using GaebImport.Model.Common;
using System.Collections.Generic;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace GaebImport.ReportHelper.Model
{
    public class GaebPoint
    {

        public string ItemID { get; set; }
        public double TotalLength { get; set; }
        public GaebPosition Position { get; set; }
        public List<GeometryInformation> ContentToAdd { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// TotalLength holds whatever GetValue yields for this point. GaebPosition.GetTotalPoints
        /// sums this field rather than counting entries.
        /// </summary>
        public GaebPoint(GaebPosition _Position, DBObject Object, Transaction ta)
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
