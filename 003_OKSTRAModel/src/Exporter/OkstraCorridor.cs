/*
 * Exports the checked corridor baselines as OKSTRA cross sections. Each baseline is tied to the
 * Achse of its alignment, taken from the map built by the alignment export. If the alignment is
 * missing from that map, it is added here with fixed codes and stored in the map. For each station
 * one Querprofil is added, and each checked link at that station becomes a Profillinie with its
 * QP_Punkt points. The map is returned with these additions so the superelevation export can find
 * every axis used by a corridor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OKSTRA.Model.Export;
using Oklabi.NET.Wrapper;

namespace OKSTRA.Model.Exporter
{
    public  class OkstraCorridor
    {



        public static Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, Oklabi.NET.Wrapper.Achse> AddCorridor(Database db, ExportModel Model, Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, Oklabi.NET.Wrapper.Achse> AddedAlignments)
        {

            foreach (ExportableObject coridor in Model.CorridorObjects)
            {
                // The meter advances for every corridor, including unchecked ones, which are
                // skipped right after.
                Model._progressMeter.MeterProgress();

                if (!coridor.IsChecked)
                    continue;
                var ExpCoridor = Model.CorridorToExport.First(c => c.Name == coridor.Name);

                foreach (var baseline in coridor.ChildObjects.Where(b => b.IsChecked))
                {
                    var exportedBaseline = ExpCoridor.Baselines.First(b => b.BaseLineName == baseline.Name);

                    Oklabi.NET.Wrapper.Achse? Okachse = null;
                    AddedAlignments.TryGetValue(exportedBaseline.AlignmentID, out Okachse);
                    if (Okachse == null)
                    {
                        // The alignment is looked up by the baseline's alignment name, and First
                        // throws if it is not among AlignmentToExport. The fixed codes "1", "1"
                        // and "11" replace the user-chosen types.
                        Okachse = OkstraAlignment.AddAlignment(db, Model.AlignmentToExport.First(a => a.Name == exportedBaseline.AlignmentName), "1", "1", "11");
                        // Storing the new Achse means later baselines on the same alignment reuse
                        // it instead of adding a second one.
                        AddedAlignments.Add(exportedBaseline.AlignmentID, Okachse);
                    }


                    // A Querprofil is added for every station, even if none of its links is
                    // checked.
                    foreach (var staionInfo in exportedBaseline.CrossSectionInfoAtStation)
                    {
                        var querProfile = new Oklabi.NET.Wrapper.Querprofil()
                        {
                            Station = staionInfo.Station,
                            gehoert_zu_Achse = Okachse == null ? null : Okachse
                        };

                        db.Add(querProfile);

                        foreach (var linkinfo in staionInfo.LinkData)
                        {
                            // Every link name must exist among the baseline's children, otherwise
                            // First throws.
                            var expLink = baseline.ChildObjects.First(b => b.Name == linkinfo.Name);
                            if (expLink.IsChecked)
                            {
                                Profillinie profillinie = new Profillinie()
                                {
                                    Bestandsstatus = "6",
                                    Art_des_Horizonts = "1",
                                    Bezeichnung = linkinfo.Name,
                                    Art_Profillinie = Model.CrossSectionTyps.Where(t => t.Key == expLink.SelectedOkstraType.Split(';').Last()).First().Key,
                                    hat_QP_Punkt = GetPoints(db, linkinfo.Info),
                                    gehoert_zu_Querprofil = querProfile,
                                };


                                db.Add(profillinie);
                            }
                        }
                    }
                }
            }
            return AddedAlignments;
        }

        /// <summary>
        /// Makes one QP_Punkt per cross-section entry, holding its offset and height, and adds each
        /// one to the database before it is returned in the set.
        /// </summary>
        static HashSet<Oklabi.NET.Wrapper.QP_Punkt> GetPoints(Database db, List<CrossSectionInfo> crossSectionInfos)
        {
            HashSet<Oklabi.NET.Wrapper.QP_Punkt> set = new HashSet<Oklabi.NET.Wrapper.QP_Punkt>();
            foreach (var crossSectionInfo in crossSectionInfos)
            {
                Oklabi.NET.Wrapper.QP_Punkt point = new Oklabi.NET.Wrapper.QP_Punkt
                {
                    Abstand_zur_Achse = crossSectionInfo.OffsetDisctance,
                    Hoehe = crossSectionInfo.Height


                };
                db.Add(point);

                set.Add(point);

            }
            return set;
        }
    }
}
