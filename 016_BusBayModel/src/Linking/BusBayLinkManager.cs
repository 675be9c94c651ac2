/*
 * Refreshes bus bays whose linked objects are passed in. For each object id it reads the bay data
 * kept in that object's extension dictionary. When dynamic linking is on, it rebuilds the bay
 * inside one transaction shared by the whole batch. The link set is registered with the base class
 * under the name BusbayLink.
 */
using System.Collections.Generic;

using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;


using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Runtime;

using BusBay.Model.Common;

using NLog;


namespace BusBay.Model.Linking
{
    public class BusBayLinkManager : LinkManager
    {
        public BusBayLinkManager(Document document, ILogger logger) :
        base(document, "BusbayLink", logger)
        {

        }
        protected override void UpdateLinkedEntities(IEnumerable<ObjectId> tos)
        {
            var document = Application.DocumentManager.MdiActiveDocument;
            var editor = document.Editor;
            var database = document.Database;

            // Any exception thrown inside the loop ends the loop and aborts the transaction, so no
            // bay of that batch is changed; Wrap writes the exception to the command line.
            TransactionHelper.Wrap(ta =>
            {

                foreach (var to in tos)
                {
                    // The cast yields null for objects that are not entities, and GetType on null
                    // then throws, which ends the whole batch.
                    DBObject objectToBeModified = ta.GetObject(to, OpenMode.ForRead) as Entity;

                    if (objectToBeModified.GetType() == typeof(Autodesk.Civil.DatabaseServices.Alignment))
                    {
                        var alignment = objectToBeModified as Autodesk.Civil.DatabaseServices.Alignment;
                    }
                    var busBayMain = ExtensionDictionaryHelper.GetBusBayData(to);
                    // Bays with dynamic linking switched off are skipped and keep their current
                    // geometry.
                    if (busBayMain.DynamicLink == YesNO.Yes)
                    {
                        // The open transaction is passed in so that every bay update in the batch
                        // commits together.
                        busBayMain.UpdataBusBay(ta, to);
                    }

                }
            });
        }
    }

}
