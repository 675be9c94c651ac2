/*
 * Keeps links registered under "LinksSmallDrop" and redraws small drops when the base LinkManager
 * reports linked ids. For each id it reads the stored small-drop settings and, if dynamic linking
 * is on, rebuilds the drop through SmallDrop.CreateDrop.
 */
using System.Collections;
using System.Collections.Generic;
using Intersections.Model.Common;
using Intersections.Model.ExtendedData;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Runtime;

namespace Intersections.Model.Linking
{
    public class LinkManagerSmallDrop : AutoCAD.Extensions.Runtime.LinkManager
    {
        public LinkManagerSmallDrop(Autodesk.AutoCAD.ApplicationServices.Document document, NLog.ILogger logger) : base(document, "LinksSmallDrop", logger)
        {
        }
        /// <summary>
        /// Runs in one transaction. A missing dictionary makes GetSettings return null, so
        /// set.IsDynamicLink throws and the inner catch skips only that id; the rest of the loop
        /// continues.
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
                            // True selects the small-drop dictionary name, matching what
                            // AddExtensionDictionarySmallDrop wrote.
                            var set = ExtensionDictionaryHelper.GetSettings(to, true);
                            if (set.IsDynamicLink)
                            {
                                // Settings with IsDynamicLink false are left untouched, so that
                                // drop keeps its current geometry.
                                var g = new SmallDrop(set);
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
