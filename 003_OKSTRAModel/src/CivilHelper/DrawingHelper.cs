/*
 * Looks up layers of the active drawing. One method maps every layer table id to its name, and two
 * others resolve a layer id from a name, falling back to layer 0. Each lookup scans the whole
 * layer table inside a TransactionHelper.Wrap transaction.
 */
using AutoCAD.Extensions.DatabaseServices;

using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;

using System.Collections.Generic;

namespace OKSTRA.Model.CivilHelper
{
    public class DrawingHelper
    {
        public static Dictionary<ObjectId, string> GetLayerIDS()
        {
            var IDS = new Dictionary<ObjectId, string>();

            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;

            TransactionHelper.Wrap(_ =>
                                   {
                                       foreach (ObjectId id in db.LayerTableId)
                                       {
                                           var res = _.GetObject(id, OpenMode.ForRead);
                                           // Layer table ids are unique, so Add meets no duplicate
                                           // key here.
                                           IDS.Add(id, res.NameFromTransaction());
                                       }
                                   }
            );

            return IDS;
        }

        public static ObjectId GetLayerIDFromCommunication(Oklabi.NET.Wrapper.Kommunikationsobjekt CommunicationObject)
        {
            var defaultID = HostApplicationServices.WorkingDatabase.LayerZero;
            // The Status text of the communication object is used as the layer name. A null object
            // or an empty Status goes straight to layer 0 without opening a transaction.
            if (CommunicationObject==null || string.IsNullOrEmpty(CommunicationObject?.Status))
            {
                return defaultID;
            }

            var ID = ObjectId.Null;
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            
            TransactionHelper.Wrap(_ =>
                                   {
                                       foreach (ObjectId id in db.LayerTableId)
                                       {
                                           var res = _.GetObject(id, OpenMode.ForRead);
                                           // string.Equals compares ordinally and
                                           // case-sensitively, so a Status of "Road" does not
                                           // match a layer named "ROAD". The scan does not stop at
                                           // a hit, so the last matching id is kept.
                                           if (res.NameFromTransaction().Equals(CommunicationObject.Status)) ID = id;
                                       }
                                   }
            );

            // No match leaves ID null, which then becomes layer 0 of the working database.
            if (ID.IsNull) ID = defaultID;
            return ID;
        }

        public static ObjectId GetLayerID(string LayerName)
        {
            var defaultID = HostApplicationServices.WorkingDatabase.LayerZero;
            // This is the same lookup as the one by Status, keyed by the given name instead, and a
            // null or empty name returns layer 0 at once.
            if (string.IsNullOrEmpty(LayerName))
            {
                return defaultID;
            }

            var ID = ObjectId.Null;
            var db = Application.DocumentManager.MdiActiveDocument.Database;

            TransactionHelper.Wrap(_ =>
                                   {
                                       foreach (ObjectId id in db.LayerTableId)
                                       {
                                           var res = _.GetObject(id, OpenMode.ForRead);
                                           if (res.NameFromTransaction().Equals(LayerName)) ID = id;
                                       }
                                   }
            );

            if (ID.IsNull) ID = defaultID;
            return ID;
        }
    }
}
