/*
 * Builds a complete OKSTRA file from the selections in an ExportModel, with a wait cursor shown
 * while it runs. The constructor opens an OKSTRA database and a progress meter sized from the
 * export collections, then calls AddData. AddData fills the database in a fixed order: points,
 * lines, hatches, texts, terrain models, alignments, corridors, superelevation and embankments.
 * Alignments come before corridors because the alignment map they return is reused and extended
 * there, and the extended map is then passed to the superelevation export. An ExportService then
 * writes the database to the export path. Any failure while adding data or writing shows a message
 * box but does not stop the later steps.
 */
using Autodesk.AutoCAD.Runtime;
using OKSTRA.Model.Export;
using Oklabi.NET.Wrapper;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace OKSTRA.Model.Exporter
{
    public class CreateFile
    {
        public CreateFile(ExportModel Model)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                Database okDb = new(OkstraVersion.Parse("2.021"), Oklabi_NET.FblVersion.Erzeuge(Convert.ToInt16(Model.SelectedState.VersionHigh), Convert.ToInt16(Model.SelectedState.VersionLow), Model.SelectedState.StateName));
                FileInfo exportFile = new(Model.ExportPath);
                var metaDaten = new Dictionary<Oklabi_NET.eMetadaten, string>();
                metaDaten.Add(Oklabi_NET.eMetadaten.Erzeugungssoftware, "Autodesk CIVIL 3D - Grunderwerb App");

                // The meter is stored on the model so that every exporter class can advance it
                // while it adds objects.
                Model._progressMeter = new ProgressMeter();

                // The limit is the sum of the counts listed here plus one, and the extra one is
                // used by the final MeterProgress call after writing.
                int NumberOfObjToExport = Model.PointsToExport.Count()
                                   + Model.LinesToExport.Count()
                                   + Model.TextsToExport.Count()
                                   + Model.HatchesToExport.Count()
                                   + Model.TextsToExport.Count
                                   + Model.DGMToExport.Count()
                                   + Model.AlignmentToExport.Count()
                                   + Model.CorridorToExport.Count()
                                   + Model.SEToExport.Count() + 1;

                Model._progressMeter.SetLimit(NumberOfObjToExport);
                Model._progressMeter.Start("Creating Okstra File");
                try

                {
                    // An exception from any exporter stops AddData where it is, but the objects
                    // already added stay in okDb and are still written below.
                    AddData(okDb, Model);

                }
                catch
                {
                    System.Windows.MessageBox.Show("Error While Creating Okstra File");

                }
                // The precision setting is applied before ExportService writes, so that the
                // written coordinates use it.
                Oklabi_NET.Umgebung.SetzeEinstellung(Oklabi_NET.eEinstellung.Praezision, Properties.Settings.Default.OklabiPrecisionValue);

                try
                {
                    ExportService service = new(okDb.Datenbestand);
                    service.Write(exportFile, metaDaten);
                }
                catch
                {
                    System.Windows.MessageBox.Show("Error While Creating Okstra File");

                }
                Model._progressMeter.MeterProgress();
                Model._progressMeter.Stop();
                Model._progressMeter.Dispose();

            }
            catch
            {
            }
            finally
            {
                // This is in finally so the cursor is reset even when an earlier step throws.
                Mouse.OverrideCursor = Cursors.Arrow;

            }
        }


        void AddData(Database db, ExportModel Model)
        {
            // The time is read once here, so points, lines, hatches and texts all share the same
            // Datum in their communication objects.
            DateTime exportTime = DateTime.Now;
            var date = Oklabi_NET.Datum.Erzeuge(exportTime.Year, exportTime.Month,
                                exportTime.Day, exportTime.Hour, exportTime.Minute,
                                exportTime.Second, exportTime.Millisecond);

            OkstraPoint.AddPoints(db, Model, date);

            OkstraLine.AddLines(db, Model, date);


            OkstraHatch.Addhatches(db, Model, date);


            OkstraText.AddTexts(db, Model, date);
            OkstraDGM.AddDGM(db, Model);

            // The map links each AutoCAD alignment ObjectId to its Achse, and the superelevation
            // export receives the map after corridors have added to it.
            var trasseIds = OkstraAlignment.AddAlignments(db, Model);
            trasseIds = OkstraCorridor.AddCorridor(db, Model, trasseIds);
            OkstraSE.AddSuperElevation(db, Model, trasseIds);
            OkstraEmbankment.AddEmbakment(db, Model);
        }
    }
}
