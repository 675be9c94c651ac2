/*
 * Turns the drawing data gathered in an ExportModel (embankments, hatches, lines, points and
 * profiles) into OKSTRA objects and adds them to an Oklabi Database. Every Add method except
 * AddProfiles advances the progress meter once per item. It then looks up that item's export
 * settings by name, skips unchecked items, builds the OKSTRA object and adds it to db. Segment
 * lists are converted by the same routine in each class. StraightLine vertices become a GeoLinie
 * polyline, and a CircularObject becomes a three-point GeoKreisbogen; each piece is wrapped in
 * AnyType and appended to an outer GeoLinie. Hatch loops become the paths of a GeoFlaeche. Child
 * objects are added to db before or alongside the parent that refers to them.
 */
#pragma warning disable

using Oklabi.NET;
using Oklabi_NET;
using Oklabi.NET.Wrapper;
using static Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.Export;
using OKSTRA.Model.SettingsDataBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using ProfileType = Autodesk.Civil.DatabaseServices.ProfileType;

namespace OKSTRA.Model.Exporter
{
    public class OkstraEmbankment
    {
        /// <summary>
        /// The meter advances before the try block, so skipped or failing embankments still count
        /// toward progress. Any exception, including a missing settings entry, silently drops only
        /// that embankment, and the loop carries on.
        /// </summary>
        public static void AddEmbakment(Database db, ExportModel Model)
        {
            foreach (var embankment in Model.EmbankmentToExport)
            {
                Model._progressMeter.MeterProgress();
                try
                {
                    // First throws when no settings entry has this Name; the empty catch then
                    // skips the embankment.
                    var ExportObject = Model.EmbankmentObjects.Where(p => p.Name == embankment.Name).First();
                    if (!ExportObject.IsChecked)
                        continue;

                    // Bestandsstatus "6" is the same fixed key that the profile objects below
                    // receive.
                    var dammbalken = new Boeschung() { Bestandsstatus = "6" };

                    // OkstraEmbankmentobject and dammbalken refer to the same instance; the edges
                    // below are attached through this second name.
                    Boeschung OkstraEmbankmentobject;
                    // The selected type text is "Langtext;Kennung"; the key is the Kennung after the
                    // last ';'.
                    var OkstraType = Model.OkstraEmbankmentTypes.Where(t => t.Key == ExportObject.SelectedOkstraType.Split(';').Last()).First();
                    // Only the Key of the matched entry is stored; a Kennung not present in
                    // OkstraEmbankmentTypes makes First throw, and the embankment is skipped.
                    dammbalken.Art_Boeschung = OkstraType.Key;
                    OkstraEmbankmentobject = dammbalken;

                    //Oberkante
                    foreach (var OberKante in embankment.UpperCurves)
                    {
                        // Each upper curve becomes its own edge section flagged undeutlich "1".
                        // Its geometry comes from OkstraLine.GetOkstraGeometry.
                        var Kantenabschnitt = new Boeschungskantenabschnitt()
                        {
                            Liniengeometrie = OkstraLine.GetOkstraGeometry(OberKante.LineObject!),
                            undeutlich = "1",
                        };
                        // Sections go into db as soon as they are built. If a later curve throws,
                        // the sections added so far stay in db even though the embankment itself
                        // is never added.
                        db.Add((OkstraObject)Kantenabschnitt);

                        OkstraEmbankmentobject.hat_Oberkante.Add(Kantenabschnitt);
                    }

                    //Unterkante
                    foreach (var UnterKante in embankment.LowerCurves)
                    {
                        // Lower curves are handled exactly like upper curves but attach to
                        // hat_Unterkante.
                        var Kantenabschnitt = new Boeschungskantenabschnitt()
                        {
                            Liniengeometrie = OkstraLine.GetOkstraGeometry(UnterKante.LineObject!),
                            undeutlich = "1",
                        };
                        db.Add((OkstraObject)Kantenabschnitt);

                        OkstraEmbankmentobject.hat_Unterkante.Add(Kantenabschnitt);
                    }

                    // The embankment is added last, after all of its edge sections already exist
                    // in db.
                    db.Add((OkstraObject)OkstraEmbankmentobject);
                }
                catch { }
            }
        }
        /// <summary>
        /// Concatenates the segments of several GeometryInfo entries into one GeoLinie, in list
        /// order, using the same conversion as OkstraLine.GetOkstraGeometry. Segments of any other
        /// type are dropped without notice.
        /// </summary>
        private static GeoLinie GetLineGeometry(List<GeometryInfo> Lines)
        {
            var LinieWrapper = GeoLinie.Erzeuge();
            foreach(var _line in Lines)
            {
                foreach(var lineObject in _line.LineObject!)
                {
                    // This is an exact type match, so a subclass of StraightLine is not converted
                    // here.
                    if (lineObject.GetType() == typeof(StraightLine))
                    {
                        var line = GeoLinie.Erzeuge();

                        foreach(var l in ((StraightLine)lineObject).Vertices)
                        {
                            // X and Y are passed unchanged, while Z is narrowed to float.
                            line.FuegeHinzu(GeoPunkt.Erzeuge(Koordinate.Erzeuge(l.X, l.Y, (float)l.Z)));
                        }

                        var anyline = AnyType.Erzeuge(line);
                        LinieWrapper.FuegeHinzu(anyline);
                    }
                    else if(lineObject.GetType() == typeof(CircularObject))
                    {
                        var CircleObj = (CircularObject)lineObject;
                        // The arc's AnyType is built from the start point. The end point and then
                        // the middle point are appended, giving the order start, end, middle.
                        var circle = AnyType.Erzeuge(GeoPunkt.Erzeuge(Koordinate.Erzeuge(CircleObj.ArcStartPoint.X, CircleObj.ArcStartPoint.Y, (float)CircleObj.ArcStartPoint.Z)),true);
                        circle.FuegeHinzu(GeoPunkt.Erzeuge(Koordinate.Erzeuge(CircleObj.ArcEndPoint.X, CircleObj.ArcEndPoint.Y, (float)CircleObj.ArcEndPoint.Z)));
                        circle.FuegeHinzu(GeoPunkt.Erzeuge(Koordinate.Erzeuge(CircleObj.ArcMiddlePoint.X, CircleObj.ArcMiddlePoint.Y, (float)CircleObj.ArcMiddlePoint.Z)));

                        // The arc is created from the three-point AnyType and then set back into
                        // it, so the wrapper appended to LinieWrapper carries the arc.
                        var geoCircle = GeoKreisbogen.Erzeuge(circle);
                        circle.Setze(geoCircle);

                        LinieWrapper.FuegeHinzu(circle);
                    }
                }
            }
            return LinieWrapper;
        }
    }
    internal class OkstraHatch
    {
        /// <summary>
        /// Settings are matched by LayerName, so all hatches on one layer share a single settings
        /// entry. A failing hatch is skipped and the loop continues.
        /// </summary>
        public static void Addhatches(Database db, ExportModel Model, Datum dateTime)
        {
            foreach (var hatch in Model.HatchesToExport)
            {
                Model._progressMeter.MeterProgress();
                try
                {
                    var ExportObject = Model.HatchesObjects.Where(p => p.Name == hatch.LayerName).First();
                    if (!ExportObject.IsChecked)
                        continue;

                    // Without a selected Fachbedeutung, the first HatchData entry of the selected
                    // state is used. If HatchData is empty, First throws and the hatch is skipped.
                    var hatchModel = new allgemeines_Flaechenobjekt()
                    {
                        Flaechengeometrie = GetOkstraGeometry(hatch.geometryInfo),
                        fachliche_Bedeutung = ExportObject.SelectedFachbedeutung != null ? ExportObject.SelectedFachbedeutung.Fachbedeutung : Model.SelectedState.HatchData.First().Fachbedeutung ,
                    };
                    db.Add((OkstraObject)hatchModel);

                    // The layer and pattern names are stored as extra information only after the
                    // surface object is in db.
                    OkstraCommunication.AddExtraInformation(db, hatchModel, "LayerName", hatch.LayerName, dateTime);
                    OkstraCommunication.AddExtraInformation(db, hatchModel, "PatternName", hatch.PatternName, dateTime);
                }
                catch { }
            }
        }
        /// <summary>
        /// Each loop in HatchObject becomes one boundary path of the surface, in loop order. A loop
        /// with no StraightLine or CircularObject segments still adds an empty path.
        /// </summary>
        public static GeoFlaeche GetOkstraGeometry(GeometryInfo Geometry)
        {
            var FlaechenWrapper = GeoFlaeche.Erzeuge();
            foreach (var loopHatch in Geometry.HatchObject!)
            {
                var LinieWrapper = GeoLinie.Erzeuge();

                foreach (var hatch in loopHatch)
                {
                    if (hatch.GetType() == typeof(StraightLine))
                    {
                        var line = GeoLinie.Erzeuge();

                        foreach (var l in ((StraightLine)hatch).Vertices)
                        {
                            line.FuegeHinzu(GeoPunkt.Erzeuge(Koordinate.Erzeuge(l.X, l.Y, (float)l.Z)));
                        }

                        var anyline = AnyType.Erzeuge(line);
                        LinieWrapper.FuegeHinzu(anyline);
                    }
                    else if (hatch.GetType() == typeof(CircularObject))
                    {
                        var CircleObj = (CircularObject)hatch;
                        var circle = AnyType.Erzeuge(GeoPunkt.Erzeuge(Koordinate.Erzeuge(CircleObj.ArcStartPoint.X, CircleObj.ArcStartPoint.Y, (float)CircleObj.ArcStartPoint.Z)), true);
                        circle.FuegeHinzu(GeoPunkt.Erzeuge(Koordinate.Erzeuge(CircleObj.ArcEndPoint.X, CircleObj.ArcEndPoint.Y, (float)CircleObj.ArcEndPoint.Z)));
                        circle.FuegeHinzu(GeoPunkt.Erzeuge(Koordinate.Erzeuge(CircleObj.ArcMiddlePoint.X, CircleObj.ArcMiddlePoint.Y, (float)CircleObj.ArcMiddlePoint.Z)));

                        var geoCircle = GeoKreisbogen.Erzeuge(circle);
                        circle.Setze(geoCircle);

                        LinieWrapper.FuegeHinzu(circle);
                    }
                }
                // The collected GeoLinie is cast to GeoPfad because the surface takes paths as its
                // boundaries.
                FlaechenWrapper.FuegeHinzu((GeoPfad)LinieWrapper);
            }
            return FlaechenWrapper;
        }
    }
    public class OkstraLine
    {
        /// <summary>
        /// Works like the hatch export: settings are keyed by LayerName, the Fachbedeutung falls
        /// back to the first LineData entry, and failures skip only the current line.
        /// </summary>
        public static void AddLines(Database db, ExportModel Model, Datum dateTime)
        {
            foreach (var line in Model.LinesToExport)
            {
                Model._progressMeter.MeterProgress();
                try
                {
                    
                    var ExportObject = Model.LinesObjects.Where(p => p.Name == line.LayerName).First();
                    if (!ExportObject.IsChecked)
                        continue;

                    var linemodel = new allgemeines_Linienobjekt()
                    {
                        Liniengeometrie = GetOkstraGeometry(line.geometryInfo!.LineObject!),
                        fachliche_Bedeutung = ExportObject.SelectedFachbedeutung != null ? ExportObject.SelectedFachbedeutung.Fachbedeutung : Model.SelectedState.LineData.First().Fachbedeutung,
                    };
                    db.Add((OkstraObject)linemodel);

                    OkstraCommunication.AddExtraInformation(db, linemodel, "LayerName", line.LayerName, dateTime);
                }
                catch { }
            }
        }
        /// <summary>
        /// Also used by the embankment export. Example: given a StraightLine with 3 vertices
        /// followed by a CircularObject, the result holds two members, a 3-point polyline and a
        /// three-point arc.
        /// </summary>
        public static GeoLinie GetOkstraGeometry(List<OkstraSegments> Geometry)
        {
            var LinieWrapper = GeoLinie.Erzeuge();

            foreach (var lineObject in Geometry)
            {
                // Unlike the circular branch, the is test here also accepts subclasses of
                // StraightLine.
                if (lineObject is StraightLine)
                {
                    var line = GeoLinie.Erzeuge();

                    foreach (var l in ((StraightLine)lineObject).Vertices)
                    {
                        line.FuegeHinzu(GeoPunkt.Erzeuge(Koordinate.Erzeuge(l.X, l.Y, (float)l.Z)));
                    }

                    var anyline = AnyType.Erzeuge(line);
                    LinieWrapper.FuegeHinzu(anyline);
                }
                else if (lineObject.GetType() == typeof(CircularObject))
                {
                    var CircleObj = (CircularObject)lineObject;
                    var circle = AnyType.Erzeuge(GeoPunkt.Erzeuge(Koordinate.Erzeuge(CircleObj.ArcStartPoint.X, CircleObj.ArcStartPoint.Y, (float)CircleObj.ArcStartPoint.Z)), true);
                    circle.FuegeHinzu(GeoPunkt.Erzeuge(Koordinate.Erzeuge(CircleObj.ArcEndPoint.X, CircleObj.ArcEndPoint.Y, (float)CircleObj.ArcEndPoint.Z)));
                    circle.FuegeHinzu(GeoPunkt.Erzeuge(Koordinate.Erzeuge(CircleObj.ArcMiddlePoint.X, CircleObj.ArcMiddlePoint.Y, (float)CircleObj.ArcMiddlePoint.Z)));

                    var geoCircle = GeoKreisbogen.Erzeuge(circle);
                    circle.Setze(geoCircle);

                    LinieWrapper.FuegeHinzu(circle);
                }
            }

            return LinieWrapper;
        }
    }
    public class OkstraPoint
    {
        /// <summary>
        /// Settings are matched by the point's CodeName rather than its layer. A failing point is
        /// skipped.
        /// </summary>
        public static void AddPoints(Database db, ExportModel Model, Datum dateTime)
        {
            foreach (var point in Model.PointsToExport)
            {
                Model._progressMeter.MeterProgress();

                try
                {
                    var ExportObject = Model.PointsObjects.Where(p => p.Name == point.CodeName).First();
                    if (!ExportObject.IsChecked)
                        continue;

                    // Z is narrowed to float as in the line geometry. The Fachbedeutung falls back
                    // to the first PointData entry.
                    var p1 = new allgemeines_Punktobjekt
                    {
                        Punktgeometrie = GeoPunkt.Erzeuge(Koordinate.Erzeuge(point.Location.X, point.Location.Y, (float)point.Location.Z)),
                        fachliche_Bedeutung = ExportObject.SelectedFachbedeutung != null ? ExportObject.SelectedFachbedeutung.Fachbedeutung : Model.SelectedState.PointData.First().Fachbedeutung,
                        Punktnummer = point.PointNumber
                    };

                    db.Add((OkstraObject)p1);

                    // The symbol duplicates the point location and reuses the point's meaning. Its
                    // size comes from the single Model.PointSymbol shared by every point. Its
                    // rotation is the marker rotation passed through
                    // AngleConverter.AutoCADtoOkSTRA.
                    if (ExportObject.IsWithSymbol)
                    {
                        var point_s = new Symbol
                        {
                            Punktgeometrie = GeoPunkt.Erzeuge(Koordinate.Erzeuge(point.Location.X, point.Location.Y, (float)point.Location.Z)),
                            Symbolbedeutung = p1.fachliche_Bedeutung,
                            Breite_links = Model.PointSymbol.WidthLeft,
                            Breite_rechts = Model.PointSymbol.WidthRight,
                            Hoehe_oben = Model.PointSymbol.HeightAbove,
                            Hoehe_unten = Model.PointSymbol.HeightDown,
                            Einheit = "0",
                            Drehwinkel = AngleConverter.AutoCADtoOkSTRA(point.MarkerRotation),
                            mit_Bezug_auf_allg_Punktobjekt = p1
                        };

                        db.Add((OkstraObject)point_s);
                    }
                    // Layer, point style and label style are stored as extra information on the
                    // point object, not on the symbol.
                    OkstraCommunication.AddExtraInformation(db, p1, "LayerName", point.LayerName, dateTime);
                    OkstraCommunication.AddExtraInformation(db, p1, "PointStyle", point.PointStyleName, dateTime);
                    OkstraCommunication.AddExtraInformation(db, p1, "PointLableStyle", point.PointLabelStyleName, dateTime);
                }
                catch { }
            }
        }
    }
    public class OkstraProfile
    {
        /// <summary>
        /// Walks the settings list profileObjects and finds each checked entry's profile by Name.
        /// This method has no progress update and no try/catch, so a missing name or a missing key
        /// ends the whole call with an exception. Only FG and EG profiles are exported, and both
        /// attach to the given achse.
        /// </summary>
        public static void AddProfiles(Database db, ExportModel Model, List<ExportableProfile> ExpProfiles, List<ExportableObject> profileObjects, Achse achse)
        {
            foreach (var profile in profileObjects)
            {
                if (profile.IsChecked)
                {
                    var p = ExpProfiles.First(p => p.Name == profile.Name);

                    if (p.ProfileType == ProfileType.FG)
                    {
                        var ProfileWrapper = new Gradiente()
                        {
                            Bestandsstatus = "6",
                            Bezeichnung = profile.Name,
                            Informationstext = profile.Description,
                            Art_Gradiente = Model.OkstraProfileTypes.Where(t => t.Key == profile.SelectedOkstraType.Split(';').Last()).First().Key,
                            gehoert_zu_Achse = achse,
                            hat_Grad_Koor = GetGeometry(db, p.Geometry.ProfileEntities!),
                        };
                        db.Add((OkstraObject)ProfileWrapper);
                    }
                    else if (p.ProfileType == ProfileType.EG)
                    {
                        var ProfileWrapper = new Horizontlinie()
                        {
                            Bestandsstatus = "6",
                            Bezeichnung = profile.Name,
                            Informationstext = profile.Description,
                            // The existing-ground line takes its key from its own table, Art_Horizontlinie.
                            Art_Horizontlinie = Oklabi.NET.Wrapper.Schluesseltabelle.GetTable("Art_Horizontlinie", Model.SelectedOkstraVersion).Where(t => t.Key == profile.SelectedOkstraType.Split(';').Last()).First().Key,
                            gehoert_zu_Achse = achse,
                            hat_Hor_Koor = GetGeometryHor(db, p.Geometry.ProfileEntities!),
                        };
                        db.Add((OkstraObject)ProfileWrapper);
                    }
                }
            }
        }
        /// <summary>
        /// For each entity, creates an Ausrundung holding its Radius and a Grad_Koor with its
        /// station and elevation linked to that rounding. Each entity gets a rounding even when its
        /// radius is zero. Because the result is a HashSet, consumers should order by Station
        /// rather than by enumeration order.
        /// </summary>
        private static HashSet<Grad_Koor> GetGeometry(Database db, List<ProfileEntity> Entites)
        {
            var Grad_Koor = new HashSet<Grad_Koor>();
            foreach (var entity in Entites)
            {
                var ausrundung = new Ausrundung()
                {
                    Scheitelradius = entity.Radius,
                };
                db.Add((OkstraObject)ausrundung);
                var koor = new Grad_Koor()
                {
                    Station = entity.Station,
                    Hoehe = entity.Elevation,
                    hat_Ausrundung = ausrundung
                };
                db.Add((OkstraObject)koor);
                Grad_Koor.Add(koor);
            }
            return Grad_Koor;
        }
        /// <summary>
        /// Same as GetGeometry but without a rounding: each entity yields one Hor_Koor with station
        /// and elevation, added to db and to the set.
        /// </summary>
        private static HashSet<Hor_Koor> GetGeometryHor(Database db, List<ProfileEntity> Entites)
        {
            var HorKoor = new HashSet<Hor_Koor>();
            foreach (var entity in Entites)
            {
                var koor = new Hor_Koor()
                {
                    Station = entity.Station,
                    Hoehe = entity.Elevation
                };
                db.Add((OkstraObject)koor);
                HorKoor.Add(koor);
            }
            return HorKoor;
        }
    }
}
