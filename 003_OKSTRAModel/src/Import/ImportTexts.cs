using System.Web;
using Autodesk.AutoCAD.DatabaseServices;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.Exporter;

namespace OKSTRA.Model.Import
{
    /// <summary>
    /// Creates a text for every label object of the checked entries, on the entry's layer and in
    /// its text style (or those the file names); a label of several lines becomes an MText.
    /// </summary>
    public class ImportTexts
    {
        public static void Execute(Transaction ta, ImportModel importModel, BlockTableRecord TableRecord)
        {
            foreach (ImportObject item in importModel.TextToImport)
            {
                if (!item.IsChecked) continue;
                foreach (var label in item.LinkedTextObjects)
                {
                    try
                    {
                        var layerId = ImportPoints.FromCommunication(label.zu_Kommunikationsobjekt, OkstraCommunication.LayerPropertyName, item.layerID);
                        var styleId = ImportPoints.FromCommunication(label.zu_Kommunikationsobjekt, OkstraCommunication.TextStylePropertyName, item.Style1);
                        var position = GeometryConverter.ConvertPoint(label.Punktgeometrie);
                        // The export writes the text encoded twice, and the lines of an MText as <br>...</br>.
                        var text = HttpUtility.HtmlDecode(HttpUtility.HtmlDecode(label.Text ?? ""));
                        Entity entity;
                        if (text.Contains("<br>"))
                        {
                            var lines = text.Split(new[] { "<br>", "</br>" }, StringSplitOptions.RemoveEmptyEntries);
                            entity = new MText { Location = position, Contents = string.Join("\\P", lines), Rotation = label.Drehwinkel, TextStyleId = styleId };
                            if (label.Textausgestaltung?.Schrifthoehe > 0) ((MText)entity).TextHeight = label.Textausgestaltung.Schrifthoehe;
                        }
                        else
                        {
                            entity = new DBText { Position = position, TextString = text, Rotation = label.Drehwinkel, TextStyleId = styleId };
                            if (label.Textausgestaltung?.Schrifthoehe > 0) ((DBText)entity).Height = label.Textausgestaltung.Schrifthoehe;
                        }
                        entity.SetDatabaseDefaults();
                        entity.LayerId = layerId;
                        TableRecord.AppendEntity(entity);
                        ta.AddNewlyCreatedDBObject(entity, true);
                    }
                    catch { }
                }
            }
        }
    }
}
