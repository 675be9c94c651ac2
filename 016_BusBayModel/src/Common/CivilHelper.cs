/*
 * Reads names and object ids from the active drawing for the bus bay settings. The methods without
 * a transaction parameter open their own through TransactionHelper.Wrap and return plain values,
 * such as names, a station pair or lists, so the results outlive that transaction. The two id
 * look-ups take the caller's transaction instead, and fall back to the drawing's first style or
 * label set when no name matches. The layer look-ups use the database of the MDI active document.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;

using AutoCAD.Extensions.DatabaseServices;

using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace BusBay.Model.Common
{
    /// <summary>Look-ups in the active drawing for the bus bay settings.</summary>
    public static class CivilHelper
    {
        public static string GetAlignmentName(ObjectId<Alignment> alignmentId)
        {
            return TransactionHelper.Wrap(ta => ((Alignment)ta.GetObject(alignmentId, OpenMode.ForRead)).Name);
        }

        /// <summary>The alignment's start and end station.</summary>
        public static Tuple<double, double> GetMinAndMaxValues(ObjectId<Alignment> alignmentId)
        {
            return TransactionHelper.Wrap(ta =>
            {
                var alignment = (Alignment)ta.GetObject(alignmentId, OpenMode.ForRead);
                return Tuple.Create(alignment.StartingStation, alignment.EndingStation);
            });
        }

        public static List<string> GetAlignmentStyleNames(CivilDocument civilDocument)
        {
            return TransactionHelper.Wrap(ta => civilDocument.Styles.AlignmentStyles
                .Select(id => ((AlignmentStyle)ta.GetObject(id, OpenMode.ForRead)).Name).ToList());
        }

        public static List<string> GetAlignmentlabelSetNames(CivilDocument civilDocument)
        {
            return TransactionHelper.Wrap(ta => civilDocument.Styles.LabelSetStyles.AlignmentLabelSetStyles
                .Select(id => ((AlignmentLabelSetStyle)ta.GetObject(id, OpenMode.ForRead)).Name).ToList());
        }

        /// <summary>The style of that name; an unknown or empty name gives the drawing's first alignment style.</summary>
        public static ObjectId GetAlignmentStyleId(Transaction ta, string name)
        {
            var ids = CivilApplication.ActiveDocument.Styles.AlignmentStyles.ToList();
            // Example: with styles A and B, the name "B" gives B's id and "C" gives A's id; a
            // drawing with no styles at all gives ObjectId.Null through FirstOrDefault.
            return ids.Where(id => ((AlignmentStyle)ta.GetObject(id, OpenMode.ForRead)).Name == name).DefaultIfEmpty(ids.FirstOrDefault()).First();
        }

        /// <summary>The label set of that name; an unknown or empty name gives the drawing's first alignment label set.</summary>
        public static ObjectId GetAlignmentlabelSetId(Transaction ta, string name)
        {
            var ids = CivilApplication.ActiveDocument.Styles.LabelSetStyles.AlignmentLabelSetStyles.ToList();
            // Every label set in the drawing is opened in the caller's transaction to compare
            // names, so the caller must keep that transaction open for the whole call.
            return ids.Where(id => ((AlignmentLabelSetStyle)ta.GetObject(id, OpenMode.ForRead)).Name == name).DefaultIfEmpty(ids.FirstOrDefault()).First();
        }

        public static IEnumerable<string> GetLayerName()
        {
            var db = AcApp.DocumentManager.MdiActiveDocument.Database;
            // ToList builds the names while the transaction is still open, because the layer
            // records can only be read inside it.
            return TransactionHelper.Wrap(ta => ((LayerTable)ta.GetObject(db.LayerTableId, OpenMode.ForRead)).Cast<ObjectId>()
                .Select(id => ((LayerTableRecord)ta.GetObject(id, OpenMode.ForRead)).Name).ToList());
        }

        public static ObjectId<LayerTableRecord> GetLayerIdByName(string Name)
        {
            // This stays at its default value when the name is not in the layer table, whereas a
            // null or empty name gives layer 0.
            ObjectId<LayerTableRecord> ID = new ObjectId<LayerTableRecord>();
            var db = AcApp.DocumentManager.MdiActiveDocument.Database;

            if (string.IsNullOrEmpty(Name))
            {
                // A null or empty name returns layer 0 without opening the layer table.
                return (ObjectId<LayerTableRecord>)db.LayerZero;
            }

            TransactionHelper.Wrap((ta) =>
            {
                var lt = (LayerTable)ta.GetObject(db.LayerTableId, OpenMode.ForRead);
                // Has is checked first because the LayerTable indexer throws for a name it does
                // not hold.
                if (lt.Has(Name))
                {
                    ID = (ObjectId<LayerTableRecord>)lt[Name];
                }
            });

            return ID;
        }
    }
}
