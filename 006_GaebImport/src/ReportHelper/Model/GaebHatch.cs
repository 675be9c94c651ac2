/*
 * Records one area-type drawing object for the report. It keeps its handle as ItemID, its area,
 * the geometry rows to print, a report type label, and a back link to the owning GaebPosition.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using GaebImport.Model.Common;
using System.Collections.Generic;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace GaebImport.ReportHelper.Model
{
    public class GaebHatch
    {

        public string ItemID { get; set; }
        public string Type { get; set; }
        public double TotalArea { get; set; }
        public GaebPosition Position { get; set; }

        public List<GeometryInformation> ContentToAdd { get; set; }
        /// <summary>
        /// TotalArea is whatever GetValue returns for this object, and
        /// GaebPosition.GetTotalHatchArea adds these up over all hatches of a position. ItemID is
        /// the decimal text of the Handle value.
        /// </summary>
        public GaebHatch(GaebPosition _Position, DBObject Object, Transaction ta)
        {
            Position = _Position;
            ItemID = Object.ObjectId.Handle.Value.ToString();
            TotalArea = ObjectInformation.GetObjectInformation(Object).GetValue();
            ContentToAdd = ObjectInformation.GetObjectInformation(Object).GetGeometryContent(ta, "", "");
            Type = ObjectInformation.GetObjectInformation(Object).GetReportType();
        }

        public override string ToString()
        {
            return ItemID;
        }
    }
}
