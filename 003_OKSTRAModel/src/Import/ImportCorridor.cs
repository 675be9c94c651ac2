/*
 * Builds TIN surfaces from the cross sections of alignments that ImportAlignment has just created.
 * For each checked corridor entry, it finds the new alignment name through the passed map. For
 * each checked code child, it creates one surface named after the alignment and the code. Every
 * cross-section point on a profile line with that code is converted from station and offset to
 * plan coordinates along the alignment, then added as a vertex with its height.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using OKSTRA.Model.CivilHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OKSTRA.Model.Import
{
    public class ImportCorridor
    {
        public static void Execute(Transaction ta, ImportModel importModel, Dictionary<string, string> AddedAlignments)
        {
            Dictionary<string, ObjectId> allAlignments = AlignmentHelper.GetAllAlignmentNames();
            foreach (var exCor in importModel.CorridorToImport)
            {
                if (!exCor.IsChecked) continue;

                // Entries whose alignment was not created in this run are skipped.
                AddedAlignments.TryGetValue(exCor.OkstraType, out string AlignmentName);
                if (AlignmentName == null) continue;

                // The name-to-id map is read once, before the loop, after ImportAlignment has
                // added its alignments.
                allAlignments.TryGetValue(AlignmentName, out ObjectId alignmentId);

                var selectedCorridor = importModel.AllAlignmentWithCorridor.First(c => c.Bezeichnung == exCor.OkstraType);
                Autodesk.Civil.DatabaseServices.Alignment modelAlignment = (Autodesk.Civil.DatabaseServices.Alignment)ta.GetObject(alignmentId, OpenMode.ForRead);
                foreach (var codeExport in exCor.ChildObjects)
                {
                    if (!codeExport.IsChecked) continue;

                    // The surface name is the alignment name, a dash and the code, for example an
                    // alignment named A1 with code OK gives A1-OK.
                    ObjectId tinSurfaceID = TinSurface.Create(modelAlignment.Name + "-" + codeExport.OkstraType, codeExport.Style1);
                    TinSurface tinSurface = (TinSurface)tinSurfaceID.GetObject(OpenMode.ForWrite);
                    tinSurface.BuildOptions.UseMaximumAngle = true;
                    // The maximum angle is given in radians: 90 * (π / 180) ≈ 1.5708.
                    tinSurface.BuildOptions.MaximumAngleBetweenAdjacentTinLines = 90 * (Math.PI / 180);

                    Point3dCollection points = new Point3dCollection();
                    foreach (var qp in selectedCorridor.hat_Querprofil)
                    {
                        double currentstation = qp.Station;
                        // Only profile lines whose Bezeichnung equals the code's OkstraType feed
                        // this surface.
                        foreach (var pl in qp.hat_Profillinie.Where(p => p.Bezeichnung == codeExport.OkstraType).ToList())
                        {
                            double easting = 0;
                            double northing = 0;
                            foreach (var point in pl.hat_QP_Punkt)
                            {
                                try
                                {
                                    // PointLocation turns the cross-section station and the
                                    // point's offset from the alignment into easting and northing,
                                    // and Hoehe becomes Z.
                                    modelAlignment.PointLocation(currentstation, point.Abstand_zur_Achse, ref easting, ref northing);
                                    points.Add(new Point3d(easting, northing, point.Hoehe));
                                }
                                catch
                                {
                                    // A point whose location cannot be computed is dropped and the
                                    // remaining points continue.
                                    continue;
                                }
                            }
                        }
                    }
                    // The surface is still created when no point matched; it just gets no
                    // vertices.
                    if (points.Count > 0)
                    {
                        tinSurface.AddVertices(points);
                    }
                }
            }

        }
    }
}
