/*
 * Records one structure of a gravity pipe network for the report. It keeps its handle as ItemID, a
 * value from GetValue, geometry rows, report type, the structure's Description, and a back link to
 * the owning GaebPosition.
 */
using Autodesk.AutoCAD.DatabaseServices;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;
using Autodesk.Civil.DatabaseServices;
using System.Collections.Generic;
using GaebImport.Model.Common;
using Autodesk.AutoCAD.Geometry;
using System;
using Autodesk.Civil.ApplicationServices;

namespace GaebImport.ReportHelper.Model
{
    public class GaebStructure
    {
        public string ItemID { get; set; }
        public double TotalLength { get; set; }
        public GaebPosition Position { get; set; }
        public List<GeometryInformation> ContentToAdd { get; set; }
        public string Type { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The value stored in TotalLength is what GaebPosition.GetTotalStructureDiameterOrWidth
        /// sums per position.
        /// </summary>
        public GaebStructure(GaebPosition _Position, DBObject Object, Transaction ta)
        {
            Position = _Position;
            ItemID = Object.ObjectId.Handle.Value.ToString();
            TotalLength = ObjectInformation.GetObjectInformation(Object).GetValue();
            ContentToAdd = ObjectInformation.GetObjectInformation(Object).GetGeometryContent(ta, "", "");
            Type = ObjectInformation.GetObjectInformation(Object).GetReportType();
            // The cast throws InvalidCastException unless Object is a Structure; GaebPosition.Add
            // only reaches here in its structure branch.
            var pipe = (Structure)Object;
            Description = pipe.Description;
        }

        public override string ToString()
        {
            return ItemID;
        }
    }
}
