/*
 * Runs the whole import inside one TransactionHelper.Wrap call. It opens model space for write and
 * passes the shared transaction, the import model and model space to each importer in a fixed
 * order: points, lines, hatches, terrain surfaces, texts, alignments, then ImportCorridor and
 * ImportSE, then embankments. Each step has its own empty catch, so an exception in one step is
 * discarded and the following steps still run. ImportAlignment returns a map from OKSTRA type to
 * created alignment name, and ImportCorridor and ImportSE need that map, so they must run after
 * it.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.Properties;
using System.Collections.Generic;

namespace OKSTRA.Model.Import
{
    public class CreateCivilObjects
    {
        /// <summary>
        /// All the work happens in the constructor, so creating an instance performs the import.
        /// </summary>
        public CreateCivilObjects(ImportModel Model)
        {
            TransactionHelper.Wrap(ta =>
            {
                Autodesk.AutoCAD.DatabaseServices.BlockTable blockTable = ta.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.BlockTable;
                // Model space is opened for write and passed to every importer except
                // ImportPoints, ImportCorridor and ImportSE.
                Autodesk.AutoCAD.DatabaseServices.BlockTableRecord blockTableRecord = ta.GetObject(blockTable[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;

                try
                {
                    ImportPoints.Execute(ta, Model);
                }
                catch
                {
                }
                try
                {
                    ImportLines.Execute(ta, Model, blockTableRecord);
                }
                catch
                {
                }
                try
                {
                    ImportHatches.Execute(ta, Model, blockTableRecord);
                }
                catch
                {
                }
                try
                {
                    ImportDGM.Execute(ta, Model, blockTableRecord);
                }
                catch
                {
                }
                try
                {
                    ImportTexts.Execute(ta, Model, blockTableRecord);
                }
                catch
                {
                }
                // Stays null if ImportAlignment throws, and the check below then skips
                // ImportCorridor and ImportSE.
                Dictionary<string, string> LinkAlignments = null;
                try
                {
                    LinkAlignments = ImportAlignment.Execute(ta, Model, blockTableRecord);
                }
                catch
                {
                }

                // Both calls share one try, so if ImportCorridor throws, ImportSE does not run in
                // this import.
                try
                {
                    if (LinkAlignments != null)
                    {
                        ImportCorridor.Execute(ta, Model, LinkAlignments);
                        ImportSE.Execute(ta, Model, LinkAlignments);
                    }
                }
                catch
                {
                }
                try
                {
                    ImportEmbankment.Execute(ta, Model, blockTableRecord);
                }
                catch
                {
                }
            }, false, false, false);

        }
    }
}
