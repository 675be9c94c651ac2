/*
 * Turns the cross-slope points of each checked OKSTRA alignment into a superelevation CSV file and
 * has Civil 3D import it onto the drawing alignment whose name AddedAlignments gives for the
 * node's OkstraType. Nodes whose alignment is not in AddedAlignments are skipped, so alignments
 * must be added before this runs. The rows come from the first lane that has a cross-slope band.
 * Each checked child node then writes its own lane's slopes into the CSV column named by its
 * Style. The file goes to a temporary path and is deleted after the import.
 */
using Autodesk.AutoCAD.DatabaseServices;
using CsvHelper;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.OklabiHelper;
using Oklabi.NET.Wrapper;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Civil.DatabaseServices;
using Exception = Autodesk.AutoCAD.Runtime.Exception;
using System.IO;
using System.Globalization;
using System;
using Autodesk.Civil.ApplicationServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using Station = AutoCAD.Extensions.Civil.DatabaseServices.Station;

namespace OKSTRA.Model.Import
{
    public class ImportSE
    {
        /// <summary>
        /// only executed if there are Supelevation to Import
        /// </summary>
        public static void Execute(Autodesk.AutoCAD.DatabaseServices.Transaction ta,
            ImportModel importModel, Dictionary<string, string> AddedAlignments)
        {
            var alignmentsNames = AlignmentHelper.GetAllAlignmentNames();

            foreach (var exAL in importModel.SEToImport) //exAL = exhisting Alignmens
                if (exAL.IsChecked)
                {
                    // If the alignment was not added, the node is skipped.
                    if (!AddedAlignments.TryGetValue(exAL.OkstraType, out string newAlignmentName))
                        continue;
                    alignmentsNames.TryGetValue(newAlignmentName, out var ALignmentID);
                    // The OKSTRA alignment is found by its Bezeichnung, the same key used for
                    // AddedAlignments; First requires it to be in AllAlignmentWithSE.
                    var stcAlignment = importModel.AllAlignmentWithSE.First(c => (c.Bezeichnung) == exAL.OkstraType);
                    List<SuperElevationCSV> superElevationCSVs = new List<SuperElevationCSV>();
                    // A temporary name with its extension changed to .csv, the file type the Civil
                    // import reads.
                    string tempFile = Path.ChangeExtension(Path.GetTempFileName(), "csv");
                    var alignment = (Alignment)ta.GetObject(ALignmentID, OpenMode.ForRead);
                    //Supereleveation just for normal alignments
                    if (alignment.AlignmentType != AlignmentType.CantAlignment && alignment.AlignmentType != AlignmentType.PressurePipeAlignment)
                    {
                        // The stations of this band set the CSV rows, so other lanes can only fill
                        // in values at these stations; First requires at least one lane with a
                        // band.
                        var querbands = stcAlignment.hat_Deckenbuch.hat_verallg_Spur.First(s => s.hat_Querneigungsband != null).hat_Querneigungsband;

                        foreach (QN_Punkt oklabiPoint in querbands.hat_QN_Punkt)
                        {
                            SuperElevationCSV superElevationCSV = new SuperElevationCSV();
                            // The start row needs an exact station match, while the end compares
                            // stations rounded to whole units: an ending station of 1234.56 and a
                            // point at 1234.7 both round to 1235, so that row is marked End
                            // Alignment. Start and end rows get no region; all other rows go in
                            // region 1.
                            if (alignment.StartingStation == oklabiPoint.Station)
                            {
                                superElevationCSV.SuperelevationRegion = "";
                                // The station is converted to Station and turned into text the
                                // same way here and in the lane loop below, because rows are
                                // matched by this text.
                                Station i = oklabiPoint.Station;
                                superElevationCSV.Station = i.ToString();
                                superElevationCSV.Description = "Begin Alignment";
                                superElevationCSV.SmoothingCurveLength = "0.00";
                            }
                            else if (Math.Round(alignment.EndingStation) == Math.Round(oklabiPoint.Station))
                            {
                                superElevationCSV.SuperelevationRegion = "";
                                Station i = oklabiPoint.Station;
                                superElevationCSV.Station = i.ToString();
                                superElevationCSV.Description = "End Alignment";
                                superElevationCSV.SmoothingCurveLength = "0.00";
                            }
                            else
                            {
                                superElevationCSV.SuperelevationRegion = 1.ToString();
                                Station i = oklabiPoint.Station;
                                superElevationCSV.Station = i.ToString();
                                superElevationCSV.Description = "Manual station";
                                superElevationCSV.SmoothingCurveLength = "0.00";
                            }
                            superElevationCSVs.Add(superElevationCSV);
                        }
                        foreach (var exSpur in exAL.ChildObjects)//exSpur = exhisitng Spure
                        {
                            if (exSpur.IsChecked)
                            {
                                // The child's OkstraType1 holds the lane number as text and is
                                // parsed to Int16 to find the lane.
                                var quernBand2 = stcAlignment.hat_Deckenbuch.hat_verallg_Spur
                                    .First(s => s.Spurnummer == Convert.ToInt16(exSpur.OkstraType1)).hat_Querneigungsband;

                                try
                                {
                                    foreach (var qUpBand in quernBand2.hat_QN_Punkt)
                                    {
                                        try
                                        {
                                            Station i = qUpBand.Station;
                                            // A lane point whose station has no row, or a Style
                                            // that names no property, throws here, and only that
                                            // point is skipped.
                                            var superElevation = superElevationCSVs.First(r => r.Station == i.ToString());
                                            // The slope is divided by 100 and printed as an
                                            // invariant percent with the space removed: 2.5
                                            // becomes 0.025, then "2.50 %", then "2.50%"; -3 gives
                                            // "-3.00%".
                                            superElevation.GetType().GetProperty(exSpur.Style).SetValue(superElevation, (qUpBand.Querneigung / 100).ToString("p", CultureInfo.InvariantCulture).Replace(" ", ""));
                                        }
                                        catch { }
                                    }
                                }
                                catch { }
                            }
                        }

                        using (var writer = new StreamWriter(tempFile))
                        using (var csv = new CsvWriter(writer))
                        {
                            // Invariant culture and a comma delimiter keep decimal points distinct
                            // from the field separator.
                            csv.Configuration.CultureInfo = CultureInfo.InvariantCulture;
                            csv.Configuration.Delimiter = ",";
                            csv.WriteRecords(superElevationCSVs);
                        }
                        try
                        {
                            // An import error is swallowed, so the temporary file is still deleted
                            // and the next node is processed.
                            SuperelevationCurveCollection.ImportSuperelevationDataFromFile(tempFile, alignment.ObjectId, true);
                        }
                        catch { }
                        File.Delete(tempFile);
                    }
                }
        }
    }

}
