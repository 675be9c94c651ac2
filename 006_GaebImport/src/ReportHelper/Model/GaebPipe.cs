/*
 * Records one gravity pipe for the report. It keeps its handle as ItemID, its length, geometry
 * rows, report type, the pipe's own Description, and a back link to the owning GaebPosition. Pipes
 * are grouped by network in GaebPipeNetwork.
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
    public class GaebPipe
    {
        public string ItemID { get; set; }
        public double TotalLength { get; set; }
        public GaebPosition Position { get; set; }
        public List<GeometryInformation> ContentToAdd { get; set; }
        public string Type { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Length, geometry rows and report type each come from their own
        /// ObjectInformation.GetObjectInformation call before the cast.
        /// </summary>
        public GaebPipe(GaebPosition _Position, DBObject Object, Transaction ta)
        {
            Position = _Position;
            ItemID = Object.ObjectId.Handle.Value.ToString();
            TotalLength = ObjectInformation.GetObjectInformation(Object).GetValue();
            ContentToAdd = ObjectInformation.GetObjectInformation(Object).GetGeometryContent(ta, "", "");
            Type = ObjectInformation.GetObjectInformation(Object).GetReportType();
            // The cast throws InvalidCastException unless Object is a Pipe. GaebPosition.Add calls
            // this constructor only in its pipe branch, after casting the same object.
            var pipe = (Pipe)Object;
            Description = pipe.Description;
        }

        public override string ToString()
        {
            return ItemID;
        }
    }
}
