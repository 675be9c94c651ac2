/*
 * Exports each selected terrain model as an OKSTRA DGM made up of numbered point objects,
 * triangles and break lines. The surface points are added first and mapped by their Point3d.
 * Triangles and break-line vertices then look up those same objects, so that shared vertices are
 * not duplicated. Each model runs inside its own try block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using OKSTRA.Model.Export;
using Oklabi.NET.Wrapper;
using static Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte;
using OKSTRA.Model.CivilHelper;

namespace OKSTRA.Model.Exporter
{
    public  class OkstraDGM
    {
        public static void AddDGM(Database db, ExportModel Model)
        {

            // This single list is shared by every triangle, with one entry for each of its three
            // sides.
            var TriSideProperties = new List<string>() { "1", "1", "1" };
            foreach (ExportableDGM dgm in Model.DGMToExport)
            {
                Model._progressMeter.MeterProgress();
                // A failure in one terrain model is shown with the model's name, and the loop goes
                // on with the next one; objects already added for it stay in the database.
                try
                {
                    // The map is built before the checked test, so unchecked models also enumerate
                    // AllPoints once.
                    Dictionary<Point3d, allgemeines_Punktobjekt> point3DToPKO = new Dictionary<Point3d, allgemeines_Punktobjekt>(dgm.AllPoints.Count());
                    var ExportObject = Model.DGMObjects.Where(p => p.Name == dgm.Name).First();
                    if (!ExportObject.IsChecked)
                        continue;
                    DGM dgmObject = new DGM()
                    {
                        Art_DGM = Model.OkstraDGMTypes.Where(t => t.Key == ExportObject.SelectedOkstraType.Split(';').Last()).First().Key,
                        Bezeichnung = dgm.Name,
                        Informationstext = dgm.Description
                    };

                    db.Add(dgmObject);



                    int pointCounter = 0;
                    foreach (var point in dgm.AllPoints)
                    {
                        // Point numbers are the model name, a dash and a running counter, so 0
                        // becomes "Name-0".
                        var pkoObject = new allgemeines_Punktobjekt()
                        {
                            Punktnummer = dgm.Name + "-" + pointCounter,
                            Punktgeometrie = Oklabi_NET.GeoPunkt.Erzeuge(Oklabi_NET.Koordinate.Erzeuge(point.X, point.Y, (float)point.Z)),
                            fachliche_Bedeutung = ExportObject.SelectedFachbedeutung.Fachbedeutung,

                        };


                        db.Add(pkoObject);
                        // A point that appears twice in AllPoints makes Add throw. The catch below
                        // then reports it, and the model's triangles and break lines are never
                        // added.
                        point3DToPKO.Add(point, pkoObject);


                        pointCounter++;
                    }


                    int triangleCounter = 0;

                    foreach (var triangle in dgm.geometryInfo.Triangles)
                    {
                        // Every triangle corner must be one of the surface points, otherwise the
                        // indexer throws KeyNotFoundException into the catch below.
                        var pkoObject1 = point3DToPKO[triangle.Point1];
                        var pkoObject2 = point3DToPKO[triangle.Point2];
                        var pkoObject3 = point3DToPKO[triangle.Point3];

                        var OkTriangul = new Dreieck()
                        {
                            Dreiecksnummer = triangleCounter,

                            in_DGM = dgmObject,

                            hat_Punkte = new HashSet<allgemeines_Punktobjekt>() { pkoObject1, pkoObject2, pkoObject3 },
                            Seiteneigenschaft = TriSideProperties
                        };
                        triangleCounter++;
                        db.Add(OkTriangul);
                    }



                    // Each vertex list becomes one Bruchkante, which uses the second selected
                    // Fachbedeutung.
                    foreach (var breakL in dgm.BreakLines.vertices)
                    {
                        var breaklObj = new Bruchkante()
                        {

                            in_DGM = dgmObject,
                            fachliche_Bedeutung = ExportObject.SelectedFachbedeutung1.Fachbedeutung

                        };
                        foreach (Point3d p in breakL)
                        {

                            allgemeines_Punktobjekt pkoObjToAdd;
                            // A vertex that is not a surface point gets a new point object that
                            // continues the numbering. With 100 surface points (0 to 99), the
                            // first such point is "Name-100". These new points are not put into
                            // the map, so the same vertex on two break lines becomes two separate
                            // objects.
                            if (!point3DToPKO.TryGetValue(p, out pkoObjToAdd))
                            {
                                var pko = new allgemeines_Punktobjekt()
                                {
                                    Punktnummer = dgm.Name + "-" + pointCounter,
                                    Punktgeometrie = Oklabi_NET.GeoPunkt.Erzeuge(Oklabi_NET.Koordinate.Erzeuge(p.X, p.Y, (float)p.Z)),
                                    fachliche_Bedeutung = ExportObject.SelectedFachbedeutung1.Fachbedeutung,

                                };
                                pointCounter++;
                                db.Add(pko);
                                breaklObj.hat_Punkt.Add(pko);
                            }
                            else
                            {
                                breaklObj.hat_Punkt.Add(pkoObjToAdd);
                            }
                        }
                        db.Add(breaklObj);
                    }

                }
                catch (Exception ex)
                {
                    OklabiHelper.BundeslandHelper.ShowMessageBox(ex.Message + "\n" + dgm.Name);
                }
            }
        }
    }
}
