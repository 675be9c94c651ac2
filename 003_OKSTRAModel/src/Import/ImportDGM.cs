/*
 * Creates one TIN surface for each checked terrain entry from the OKSTRA surface with the same
 * Bezeichnung. The triangles are first drawn as helper 3D faces in model space, and the surface is
 * defined from those faces. Its Bruchkante lines are then added as standard breaklines, and the
 * faces are erased afterwards.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using OKSTRA.Model.CivilHelper;
using System;
using System.Linq;

namespace OKSTRA.Model.Import
{
    public class ImportDGM
    {
        public static void Execute(Transaction ta, ImportModel importModel, Autodesk.AutoCAD.DatabaseServices.BlockTableRecord TableRecord)
        {
            foreach (var exSurface in importModel.SurfacesToImport)
            {
                if (exSurface.IsChecked)
                {
                    var selectedsurface = importModel.AllSurfaceObjects.First(s => s.Bezeichnung == exSurface.OkstraType);
                    // GetFaces draws the triangles into the given block table record. It returns
                    // their ids, which are used below both for the surface definition and for
                    // erasing.
                    var Faces = GeometryConverter.GetFaces(ta, TableRecord, selectedsurface.hat_Dreiecke);
                    ObjectId tinSurfaceID = TinSurface.Create(exSurface.OkstraType, exSurface.Style1);
                    TinSurface tinSurface = (TinSurface)tinSurfaceID.GetObject(OpenMode.ForWrite);
                    if (Faces != null)
                    {
                        tinSurface.DrawingObjectsDefinition.AddFrom3DFaces(Faces, true, tinSurface.Name);
                    }
                    var listComp = GeometryConverter.GetBreakLines(selectedsurface.hat_Bruchkante);
                    var surfaceDefsBreak = tinSurface.BreaklinesDefinition;
                    foreach (var Comp in listComp)
                    {
                        // The numbers after the collection are passed unchanged for every
                        // breakline set.
                        surfaceDefsBreak.AddStandardBreaklines(
                            Comp,
                            1,
                            10000,
                            0.01,
                            1.0
                        );

                        // After each add, the newest breakline entry is labelled with the running
                        // count, so the third set reads "Bruchkante gesetzt:3".
                        int count = surfaceDefsBreak.Count;
                        if (count > 0)
                        {
                            surfaceDefsBreak[count - 1].Description = "Bruchkante gesetzt:" + Convert.ToString(count);
                        }
                    }
                    // The helper faces are erased only after the surface definition has read them.
                    foreach (ObjectId face in Faces)
                    {
                        ta.GetObject(face, OpenMode.ForWrite).Erase();
                    }
                }
            }
        }
    }
}
