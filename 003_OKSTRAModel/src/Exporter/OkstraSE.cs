/*
 * Writes superelevation data for the checked entries of Model.SEObjects into the Oklabi database.
 * For each entry it reuses or creates the main axis and adds a Deckenbuch spanning the start and
 * end stations. Then, for each checked child, it adds a Spur with cross-slope points and a width
 * band. AddedAlignments is shared with the caller and keyed by ObjectId, so an axis that is
 * already in it is reused rather than added twice. The progress meter advances once per SEObjects
 * entry, whether or not that entry is checked.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Oklabi.NET.Wrapper;
using OKSTRA.Model.Export;
using System.Collections.Generic;
using System.Linq;
using Achse = Oklabi.NET.Wrapper.Achse;
using Database = Oklabi.NET.Wrapper.Database;
using Deckenbuch = Oklabi.NET.Wrapper.Deckenbuch;
using Spur = Oklabi.NET.Wrapper.Spur;

namespace OKSTRA.Model.Exporter
{
    public class OkstraSE
    {
        public static void AddSuperElevation(Database db, Export.ExportModel Model, Dictionary<ObjectId, Achse> AddedAlignments)
        {
            foreach (ExportableObject se in Model.SEObjects)
            {
                Model._progressMeter.MeterProgress();
                if (se.IsChecked)
                {
                    // First throws InvalidOperationException when no ExportableSuperelevation has
                    // this entry's name, and the exception propagates out of this method.
                    ExportableSuperelevation exportableSE = Model.SEToExport.First(al => al.AlignmentName == se.Name);
                    var checkedOffsetAlignments = se.ChildObjects.Where(b => b.IsChecked);

                    // An entry with no checked children produces nothing at all, not even its main
                    // axis.
                    if (checkedOffsetAlignments.Count() != 0)
                    {
                        Achse DeckAchse = null;
                        // On a miss, TryGetValue leaves DeckAchse null, so the axis is created and
                        // cached under the superelevation's ObjectId for later entries to reuse.
                        AddedAlignments.TryGetValue(exportableSE.ObjectId, out DeckAchse);
                        if (DeckAchse == null)
                        {
                            DeckAchse = OkstraAlignment.AddAlignment(db, Model.AlignmentToExport.First(a => a.Name == exportableSE.AlignmentName), "1", "1", "11");
                            AddedAlignments.Add(exportableSE.ObjectId, DeckAchse);
                        }
                        
                        Deckenbuch deckbuch = new Deckenbuch
                        {
                            Station_1 = exportableSE.StartStation,
                            Station_2 = exportableSE.EndStation,
                            gehoert_zu_Achse = DeckAchse
                        };
                        db.Add(deckbuch);

                        foreach (ExportableObject OffsetAlignment in checkedOffsetAlignments)
                        {
                            var OffsetAlignmentData = exportableSE.OffsetAlignmentData.First(b => b.SpurName == OffsetAlignment.Name);
                            
                            Achse spurAchse = null;
                            // The lane's axis is the AllAlignments entry whose key equals the
                            // child's SelectedOkstraType, and its ObjectId is the cache key.
                            ObjectId spurId = exportableSE.AllAlignments.First(a => a.Key == OffsetAlignment.SelectedOkstraType).Value;
                            AddedAlignments.TryGetValue(spurId, out spurAchse);
                            if (spurAchse == null)
                            {
                                spurAchse = OkstraAlignment.AddAlignment(db, Model.AlignmentToExport.First(a => a.Name == OffsetAlignment.SelectedOkstraType), "1", "1", "11");
                                AddedAlignments.Add(spurId, spurAchse);
                            }

                            // Art_verallg_Spur is the last ';'-separated segment of
                            // SelectedOkstraType1, so "x;y" gives "y"; that segment must also be a
                            // key in SpurTyps or First throws.
                            Spur sp = new Spur
                            {
                                Spurnummer = OffsetAlignmentData.OkstraSpurNumber,
                                Bezeichnung = OffsetAlignmentData.SpurName,
                                von_Deckenbuch = deckbuch,
                                Art_verallg_Spur = Model.SpurTyps.Where(t => t.Key == OffsetAlignment.SelectedOkstraType1.Split(';').Last()).First().Key
                            };
                            db.Add(sp);
                            // One QN_Punkt is created and added to db for each SuperElevationData
                            // item, and the set gathers them for the cross-slope band.
                            HashSet<QN_Punkt> qn_punkte = new();

                            foreach (var item in OffsetAlignmentData.SuperElevationData)
                            {
                                QN_Punkt qn = new QN_Punkt
                                {
                                    Station = item.Station,
                                    Querneigung = item.Slope
                                };
                                db.Add(qn);
                                qn_punkte.Add(qn);

                            }
                            // Only a lane numbered other than 0 gets a Querneigungsband; for lane
                            // 0 the points above are still added to db but are not linked to a
                            // band.
                            if (OffsetAlignmentData.OkstraSpurNumber!=0){
                                Querneigungsband qn_b = new()
                                {
                                    hat_QN_Punkt = qn_punkte,
                                    von_Spur = sp,
                                };
                                db.Add(qn_b);
                            }
                            // Lane 0 gets a width band of two BR_Punkt entries at the
                            // superelevation's start and end stations, both at distance 0. Any
                            // other lane takes its width from its own axis through an axis-to-axis
                            // distance instead.
                            if (OffsetAlignmentData.OkstraSpurNumber == 0)
                            {
                                BR_Punkt br1 = new BR_Punkt
                                {
                                    Station = exportableSE.StartStation,
                                    Abstand = 0,
                                };
                                db.Add(br1);
                                BR_Punkt br2 = new BR_Punkt
                                {
                                    Station = exportableSE.EndStation,
                                    Abstand = 0,
                                };
                                db.Add(br2);

                                Breitenband b = new Breitenband
                                {
                                    hat_BR_Punkt = new HashSet<BR_Punkt> { br1, br2 },
                                    von_Spur = sp,
                                };
                                db.Add(b);
                            }
                            else
                            {
                                // Station_zw_Achse is 0, and the second axis is the lane axis
                                // looked up or created above.
                                Abstand_Achse_Achse spueRel = new Abstand_Achse_Achse
                                {
                                    Station_zw_Achse = 0,                                   
                                    hat_zweite_Achse = spurAchse                                   
                                };
                                db.Add(spueRel);

                                // This BR_Punkt carries no station or distance of its own, only
                                // the reference to the axis-to-axis relation.
                                BR_Punkt br2 = new BR_Punkt
                                {
                                    hat_Abstand_Achse_Achse = spueRel
                                };
                                db.Add(br2);

                                Breitenband b = new()
                                {
                                    hat_BR_Punkt = new HashSet<BR_Punkt> { br2 },
                                    von_Spur = sp,
                                };
                                db.Add(b);

                            }
                            
                        }
                    }
                }
            }
        }
    }
}
