using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using OKSTRA.Model.CivilHelper;
using static Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte;
using static OKSTRA.Model.CivilHelper.DrawingHelper;
using System.Linq;

namespace OKSTRA.Model.Import
{
    /// <summary>
    /// Creates one hatch per area object of every checked import entry, each bounded by polylines
    /// built from the area geometry.
    /// </summary>
    public class ImportHatches
        {
        public static void Execute(Autodesk.AutoCAD.DatabaseServices.Transaction ta, ImportModel importModel, BlockTableRecord TableRecord)
        {
            foreach (ImportObject item in importModel.HatchesToImport)
            {
                if (!item.IsChecked) { continue; }
                foreach (allgemeines_Flaechenobjekt linkedHacthObject in item.LinkedHacthObjects)
                {
                    // The hatch is appended and registered with the transaction before pattern and
                    // loops are set, so the boundary polylines it links to share its transaction.
                    var hatch = new Hatch();
                    hatch.SetDatabaseDefaults();
                    TableRecord.AppendEntity(hatch);
                    ta.AddNewlyCreatedDBObject(hatch, true);
                    // Any failure on one area object is swallowed, so the remaining objects still
                    // import; a hatch that failed midway is erased from the drawing again.
                    try
                    {
                        hatch.SetHatchPattern(HatchPatternType.PreDefined, item.Style);
                        // Fixed scale of 10 for every imported hatch, independent of the chosen
                        // style.
                        hatch.PatternScale = 10;
                        hatch.Associative = true;
                        hatch.LayerId = item.layerID;

                        var segmentLists = GeometryConverter.GethatchSegments(linkedHacthObject.Flaechengeometrie);
                        // Each segment list becomes one boundary loop; the loop polyline must be
                        // in the database before AppendLoop, because an associative hatch links to
                        // its object id.
                        foreach (var seglist in segmentLists)
                        {
                            Polyline pl = GeometryConverter.GetLoop(seglist);
                            pl.SetDatabaseDefaults();
                            TableRecord.AppendEntity(pl);
                            ta.AddNewlyCreatedDBObject(pl, true);

                            hatch.AppendLoop(HatchLoopTypes.Default, new ObjectIdCollection() { pl.ObjectId });
                            // Evaluated after every loop, so the fill follows all loops added so
                            // far.
                            hatch.EvaluateHatch(true);
                        }
                        // The elevation is taken from the start point of the first segment of the
                        // first loop. With no loops or an empty first list this throws and lands
                        // in the catch, which erases the hatch.
                        hatch.Elevation = segmentLists.FirstOrDefault().FirstOrDefault().StartPoint.Z;
                    }
                    catch
                    {
                        hatch.Erase();
                    }
                }
            }
        }
        }
    }
