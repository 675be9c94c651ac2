/*
 * Draws the line geometry of every checked line selection into the given block table record inside
 * the caller's transaction. It does this by handing each linked line object, with the selection's
 * layer, to GeometryConverter.GetPolyline.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using OKSTRA.Model.CivilHelper;
using static Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte;
using static OKSTRA.Model.CivilHelper.DrawingHelper;

namespace OKSTRA.Model.Import
{
    public class ImportLines
    {
        public static void Execute(Transaction ta, ImportModel importModel, BlockTableRecord TableRecord)
        {
        foreach (ImportObject item in importModel.LinesToImport)
        {
                if (item.IsChecked)
                {
                    foreach (allgemeines_Linienobjekt linkedLineObject in item.LinkedLineObjects)
                    {
                        // A failure on one line object is discarded, so the remaining objects of
                        // this and later selections still import.
                        try
                        {
                            GeometryConverter.GetPolyline(linkedLineObject.Liniengeometrie, item.layerID, ta, TableRecord);
                        }
                        catch
                        {
                        }
                    }

                }
            }
        }
    }
}
