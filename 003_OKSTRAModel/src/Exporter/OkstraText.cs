/*
 * Exports each text of Model.TextsToExport as a Beschriftung with its own RGB colour and
 * Textausgestaltung, skipping texts whose layer entry is unchecked. Each exported text also gets
 * its layer name and text style attached as extra information, stamped with the given date. An
 * exception for one text is swallowed, so that text is dropped and the loop goes on. Objects
 * already added to db before the failure stay there.
 */
using Oklabi.NET.Wrapper;
using OKSTRA.Model.Export;
using OKSTRA.Model.SettingsDataBase;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Oklabi_NET;

namespace OKSTRA.Model.Exporter
{
    public class OkstraText
    {
        public static void AddTexts(Database db, Export.ExportModel Model , Datum dateTime)
        {
            foreach(ExportableText text in Model.TextsToExport)
            {
                // Progress advances before the layer check, so skipped and failing texts still
                // count.
                Model._progressMeter.MeterProgress();
                try
                {
                    // If no layer entry matches, First throws, and the empty catch skips this
                    // text.
                    ExportableObject layer = Model.TextsObjects.Where(p => p.Name == text.LayerName).First();

                    if (!layer.IsChecked)
                    {
                        continue;
                    }
                    RGB_Farbe Farbe = new RGB_Farbe
                    {
                        Farbwert_rot = text.Color.R,
                        Farbwert_gruen = text.Color.G,
                        Farbwert_blau = text.Color.B,
                    };
                    db.Add(Farbe);
                    Textausgestaltung ta = new Textausgestaltung
                    {
                        Beschriftungsfahne = "1",
                        Breite = text.WidthTextBox,
                        Hoehe = text.HeightTextBox,
                        Einheit = "1",
                        Schriftart = text.FontName,
                        Schrifthoehe = text.Fontheight,
                        Schriftfarbe = Farbe,
                        Kasten = text.isTextBox,
                        vertikale_Ausrichtung = text.VerticalAlignment,
                        horizontale_Ausrichtung = text.HorizontalAlignment,
                        Einfuegeposition = text.Einfuegeposition
                    };

                    db.Add(ta);

                    // Location and AlignmentPoint Z values are narrowed to float for
                    // Koordinate.Erzeuge.
                    Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte.Beschriftung t = new Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte.Beschriftung
                    {
                        Punktgeometrie = GeoPunkt.Erzeuge(Koordinate.Erzeuge(text.Location.X, text.Location.Y, (float)text.Location.Z)),
                        Bezugsposition = GeoPunkt.Erzeuge(Koordinate.Erzeuge(text.AlignmentPoint.X, text.AlignmentPoint.Y, (float)text.AlignmentPoint.Z)),
                        Text = text.Text,
                        Textbedeutung = layer.SelectedFachbedeutung != null ? layer.SelectedFachbedeutung.Fachbedeutung : Model.SelectedState.TextData.First().Fachbedeutung,
                        Drehwinkel = text.Rotaion,
                        Textausgestaltung = ta,
                    };
                    db.Add(t);

                    // These run after t is added to db and attach to that Beschriftung. A failure
                    // here skips only the remaining extra information for this text.
                    OkstraCommunication.AddExtraInformation(db, t, "LayerName", text.LayerName, dateTime);
                    OkstraCommunication.AddExtraInformation(db, t, "TextStyle", text.StyleName, dateTime);
                }
                catch { };
            }
        }
    }
}
