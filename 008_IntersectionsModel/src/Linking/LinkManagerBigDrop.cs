/*
 * Keeps links registered under "LinksBigDrop" and redraws big drops when the base LinkManager
 * reports linked ids. For each id it reads the stored big-drop settings and, if dynamic linking is
 * on, rebuilds the drop through BigDrop.CreateDrop.
 */
using System.Collections;
using System.Collections.Generic;
using Intersections.Model.Common;
using Intersections.Model.ExtendedData;

namespace Intersections.Model.Linking
{
    public class LinkManagerBigDrop : AutoCAD.Extensions.Runtime.LinkManager
    {
        public LinkManagerBigDrop(Autodesk.AutoCAD.ApplicationServices.Document document, NLog.ILogger logger) : base(document, "LinksBigDrop", logger)
        {
        }
        /// <summary>
        /// Runs in one transaction. A null settings result from GetSettings makes set.IsDynamicLink
        /// throw, and the inner catch skips only that id, so the others are still redrawn.
        /// </summary>
        protected override void UpdateLinkedEntities(IEnumerable<Autodesk.AutoCAD.DatabaseServices.ObjectId> tos)
        {
            AutoCAD.Extensions.DatabaseServices.TransactionHelper.Wrap(ta =>
            {
                try
                {
                    foreach (var to in tos)
                    {
                        try
                        {
                            var set = ExtensionDictionaryHelper.GetSettings(to, false);
                            if (set.IsDynamicLink)
                            {
                                var g = new BigDrop(set);
                                // Passes false and the existing id so the drop is rebuilt for that
                                // object from the settings just read.
                                g.CreateDrop(false, to);
                            }
                        }
                        catch 
                        {
                        }
                     
                    }
                }
                catch
                {
                }

            });
        }

    }
}
