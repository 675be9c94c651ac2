/*
 * Collects, for every corridor in the active Civil document that has at least one baseline, a
 * cross-section table for export, arranged by baseline, sorted station and link code, holding the
 * offset and height of the calculated points. All reading happens inside one transaction opened by
 * TransactionHelper.Wrap, so the Corridor, Alignment and applied-assembly objects are only used
 * while it is open. The resulting ExportableCorridor objects nest as corridor, baseline, station,
 * link code and point list.
 */
using AutoCAD.Extensions.DatabaseServices;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

using OKSTRA.Model.Export;

using System;
using System.Collections.Generic;
using System.Linq;

using Point3d = Autodesk.AutoCAD.Geometry.Point3d;

namespace OKSTRA.Model.CivilHelper
{
    public class CorridorHelper
    {
        /// <summary>
        /// Get All corridors asan ExportableCorridor class
        /// </summary>
        public static List<ExportableCorridor> GetCorridors()
        {
            var Corridors = new List<ExportableCorridor>();
            var CorridorsIDs = CivilApplication.ActiveDocument.CorridorCollection;

            TransactionHelper.Wrap(ta =>
            {
                foreach (ObjectId id in CorridorsIDs)
                {
                    var corridor = (Corridor)ta.GetObject(id, OpenMode.ForRead);
                    // Corridors without baselines produce no entry at all, not even an empty one.
                    if (corridor.Baselines.Count == 0) continue;

                    var c = new ExportableCorridor((ObjectId<Corridor>)id);
                    c.Name = corridor.Name;
                    // Link codes come from the whole corridor, with the placeholder codes NONE,
                    // None and Datum removed. Every station later gets one LinkInfo per remaining
                    // code, even when the assembly there has no link with that code, in which case
                    // its point list stays empty.
                    c.CodeNames = corridor.GetLinkCodes().ToList().Where(p => !p.Equals("NONE") & !p.Equals("None") & !p.Equals("Datum")).ToList();
                    c.Description = corridor.Description;
                    
                    foreach (var baseline in corridor.Baselines)
                    {
                        //try within for "fake" Corridors without a second alignment?
                        try
                        {
                            // If anything in a baseline throws, such as reading its alignment or
                            // the assembly at a station, that baseline is dropped and the corridor
                            // keeps the baselines already finished.
                            var BaselineHelper = new OKSTRA.Model.Export.BaseLineHelper();

                            BaselineHelper.BaseLineName = baseline.Name;
                            BaselineHelper.AlignmentID = baseline.AlignmentId;

                            var alignment = (Alignment)ta.GetObject(baseline.AlignmentId, OpenMode.ForRead);
                            BaselineHelper.AlignmentName = alignment.Name;
                            foreach (var station in baseline.SortedStations())
                            {
                                var Stationinfo = new StationInfo();
                                Stationinfo.Station = station;

                                AppliedAssembly applliedassembly = baseline.GetAppliedAssemblyAtStation(station);

                                foreach (var code in c.CodeNames)
                                {
                                    var linkinfo = new LinkInfo();
                                    linkinfo.Name = code;
                                    
                                    // Get links for this parameter just once
                                    var links = applliedassembly.GetLinksByCode(code);
                                    
                                    foreach (var link in links)
                                    {                                    
                                        // Process all calculated points for this link
                                        foreach (var calculatedPoint in link.CalculatedPoints)
                                        {
                                            // The Y of this baseline-relative point is used as the
                                            // offset, while the height comes from the world Z of
                                            // XYZ instead.
                                            Point3d d = calculatedPoint.StationOffsetElevationToBaseline;
                                            // Points are deduplicated by exact offset across all
                                            // links of the same code at this station. If link A
                                            // gives offset 3.5 at height 10.2 and link B later
                                            // gives 3.5 at height 9.8, only the first point is
                                            // kept, and the list is then sorted ascending by
                                            // offset.
                                            var crossSectionInfo = new CrossSectionInfo();
                                            crossSectionInfo.OffsetDisctance = d.Y;
                                            crossSectionInfo.Height = calculatedPoint.XYZ.Z;

                                            //check, whether the height from offset distance is already added in the list.
                                            //in some cases closed structures from CAPPs etc have the same axis and hight, which leads to two points at the same location (topdown or bottumup)
                                            if (!linkinfo.Info.Any(p => p.OffsetDisctance.Equals(crossSectionInfo.OffsetDisctance)))
                                                linkinfo.Info.Add(crossSectionInfo);
                                        }
                                    }
                                    // sort the cross info by offset distance
                                    linkinfo.Info = linkinfo.Info.OrderBy(p => p.OffsetDisctance).ToList();
                                    Stationinfo.LinkData.Add(linkinfo);
                                }
                                BaselineHelper.CrossSectionInfoAtStation.Add(Stationinfo);
                            }
                            c.Baselines.Add(BaselineHelper);
                        }
                        catch { }
                    }
                    Corridors.Add(c);
                }
            });

            // The corridors are returned in the order the corridor collection enumerates them.
            return Corridors;
        }

    }
}
