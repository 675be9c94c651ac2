/*
 * Records one volume-type drawing object for the report. It keeps its handle as ItemID, its
 * volume, geometry rows, a report type label, and a back link to the owning GaebPosition.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using GaebImport.Model.Common;
using System.Collections.Generic;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace GaebImport.ReportHelper.Model
{
    public class GaebSolid
    {

        public string ItemID { get; set; }
        public double TotalVolume { get; set; }
        public GaebPosition Position { get; set; }
        public List<GeometryInformation> ContentToAdd { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// TotalVolume is whatever GetValue returns for this object, and
        /// GaebPosition.GetTotalVolume adds these up over all solids.
        /// </summary>
        public GaebSolid(GaebPosition _Position, DBObject Object, Transaction ta)
        {
            Position = _Position;
            ItemID = Object.ObjectId.Handle.Value.ToString();
            TotalVolume = ObjectInformation.GetObjectInformation(Object).GetValue();
            ContentToAdd = ObjectInformation.GetObjectInformation(Object).GetGeometryContent(ta, "", "");
            Type = ObjectInformation.GetObjectInformation(Object).GetReportType();
        }

        public override string ToString()
        {
            return ItemID;
        }
    }
}
