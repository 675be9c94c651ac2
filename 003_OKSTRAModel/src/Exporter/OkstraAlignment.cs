/*
 * Turns the checked Civil 3D alignments into OKSTRA Achse objects, along with their elements, main
 * points, design speed bands and profiles. AddAlignments goes through each template object and its
 * checked children. For each one it finds the matching ExportableAlignment by name, reads the
 * three OKSTRA codes from the selected type texts, and calls AddAlignment. It then records the new
 * Achse under the alignment's ObjectId and hands it to OkstraProfile. AddAlignment is also called
 * directly by the corridor export for alignments that were not selected. The returned map is what
 * lets later exporters attach their objects to an Achse that already exists.
 */
using Autodesk.AutoCAD.EditorInput;
using OKSTRA.Model.Export;
using Oklabi.NET.Wrapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OKSTRA.Model.Exporter
{
    public  class OkstraAlignment
    {
        public static  Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, Oklabi.NET.Wrapper.Achse> AddAlignments (Database db, ExportModel Model)
        {
            Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, Oklabi.NET.Wrapper.Achse> mapAlignment2Okstra = new Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, Oklabi.NET.Wrapper.Achse>();
            Trasse alnRefSys = new Trasse();

            #region ReferanceLine
            // A reference system and a Trasse are added here only if at least one child of any
            // template is checked.
            if (Model.AlignmentObjects.Any(o => o.ChildObjects.Any(c => c.IsChecked)))
            {
                Koordinatenreferenzsystem RefSys = new Koordinatenreferenzsystem() { System_2D = "132", System_Hoehe = "1500" };
                db.Add(RefSys);
                alnRefSys.Bezeichnung = "Koordinatenreferenzsystem1";
                alnRefSys.Koordinatenreferenzsystem = RefSys;
                db.Add(alnRefSys);

            }
            #endregion
            foreach (ExportableObject AlignmentTemplatesObj in Model.AlignmentObjects)
            {
                // The meter advances once per template, whether or not any of its children are
                // checked.
                Model._progressMeter.MeterProgress();

                foreach (ExportableObject AlignmentObject in AlignmentTemplatesObj.ChildObjects)
                {
                    if (AlignmentObject.IsChecked)
                    {
                        // First throws if no exportable alignment has this name, and the exception
                        // ends AddData through the catch in CreateFile.
                        ExportableAlignment AlignmentToExprt = Model.AlignmentToExport.First(a => a.Name == AlignmentObject.Name);

                        // Each OKSTRA code is the Kennung after the last ';' of the selected type text
                        // ("Langtext;Kennung").
                        string Art_Achse = Model.OkstraAlignmentTypes.Where(t => t.Key == AlignmentObject.SelectedOkstraType.Split(';').Last()).First().Key;
                        // The network function and the street category use the same Kennung rule
                        // as Art_Achse, so a text such as "Name;12" yields "12". First throws if
                        // that code is missing from the list.
                        string NetzFunktion = Model.OkstraNetzTypes.Where(t => t.Key == AlignmentObject.SelectedOkstraType1.Split(';').Last()).First().Key;
                        string StreetCat = Model.OkstraStreetCatgry.Where(t => t.Key == AlignmentObject.SelectedOkstraType2.Split(';').Last()).First().Key;

                        var okAlignment = AddAlignment(db, AlignmentToExprt, Art_Achse, NetzFunktion, StreetCat);
                        // Dictionary.Add throws if the same ObjectId is exported twice.
                        mapAlignment2Okstra.Add(AlignmentToExprt.ObjectId, okAlignment);


                        // The alignment's own child objects carry the profile selections that
                        // OkstraProfile matches against AlignmentToExprt.Profiles.
                        OkstraProfile.AddProfiles(db, Model, AlignmentToExprt.Profiles, AlignmentObject.ChildObjects.ToList(), okAlignment);
                    }
                }
            }
            return mapAlignment2Okstra;
        }




        /// <summary>
        /// Each call adds its own reference system and Trasse, then the Achse, then one Achselement
        /// per geometry entity. A speed band is added only when design speeds exist.
        /// </summary>
        public static Oklabi.NET.Wrapper.Achse AddAlignment(Database db, ExportableAlignment alignment, string Art_Achse, string NetzFunction, string StreetCat)
        {
            Oklabi.NET.Wrapper.Koordinatenreferenzsystem RefSys = new Oklabi.NET.Wrapper.Koordinatenreferenzsystem() { System_2D = "132", System_Hoehe = "1500" };
            db.Add(RefSys);

            Oklabi.NET.Wrapper.Trasse trasse1 = new Oklabi.NET.Wrapper.Trasse()
            {
                Bezeichnung = "Koordinatenreferenzsystem1",

                Koordinatenreferenzsystem = RefSys
            };
            db.Add(trasse1);

            var ok_civilAlignment = new Oklabi.NET.Wrapper.Achse()
            {
                Bestandsstatus = "6",
                Bezeichnung = alignment.Name,
                Art_Achse = Art_Achse,

                Informationstext = alignment.Description,
                Netzfunktion = NetzFunction,
                Strassenkategorie = StreetCat,
                gehoert_zu_Trasse = trasse1,
            };
            db.Add(ok_civilAlignment);

            foreach (var alignmentEntity in alignment.Geometry.AlignmentEntities)
            {

                // create achshaupt punkt
                var startPoint = new Oklabi.NET.Wrapper.Achshauptpunkt();

                Oklabi.NET.Wrapper.Achshauptpunkt phPunktBegin, phPunktEnd;
                // Each entity gets two new Achshauptpunkt objects, so the end point of one element
                // and the start point of the next are separate objects even when their coordinates
                // are equal. Z is narrowed to float.
                startPoint.Punktgeometrie = Oklabi_NET.GeoPunkt.Erzeuge(Oklabi_NET.Koordinate.Erzeuge(alignmentEntity.StartPoint.X, alignmentEntity.StartPoint.Y, (float)alignmentEntity.StartPoint.Z));

                phPunktBegin = startPoint;

                var endPoint = new Oklabi.NET.Wrapper.Achshauptpunkt();
                endPoint.Punktgeometrie = Oklabi_NET.GeoPunkt.Erzeuge(Oklabi_NET.Koordinate.Erzeuge(alignmentEntity.EndPoint.X, alignmentEntity.EndPoint.Y, (float)alignmentEntity.EndPoint.Z));

                phPunktEnd = endPoint;

                db.Add(phPunktBegin);
                db.Add(phPunktEnd);



                Oklabi.NET.Wrapper.Achselement ac_Elm = new Oklabi.NET.Wrapper.Achselement()
                {

                    Elementtyp = ((int)alignmentEntity.Type).ToString(),
                    Anfangsstation_rechnerisch = alignmentEntity.StartStation,
                    Laenge = alignmentEntity.length,
                    Richtung = alignmentEntity.StartDirection,
                    Parameter = alignmentEntity.Parameter,
                    Radius_zu_Beginn = alignmentEntity.StartRadius,
                    Radius_am_Ende = alignmentEntity.EndRadius,
                    beginnt_bei_Achshauptpunkt = phPunktBegin,
                    endet_bei_Achshauptpunkt = phPunktEnd,
                    gehoert_zu_Achse = ok_civilAlignment
                };

                db.Add(ac_Elm);
            }

            // With no design speeds, no Geschwindigkeitsband is written at all.
            if (alignment.DesignSpeed.Count > 0)
            {
                var speedttb = new Oklabi.NET.Wrapper.Geschwindigkeitsband()
                {
                    Art_Geschwindigkeitsband = "1"
                };
                speedttb.von_Achse.Add(ok_civilAlignment);
                foreach (var spedBand in alignment.DesignSpeed)
                {
                    // Each key/value pair becomes one V_Koor, with the key as the station and the
                    // value as the speed. Each V_Koor is added to the database before the band
                    // that references it.
                    var SpVKoor = new Oklabi.NET.Wrapper.V_Koor()
                    {
                        Station = spedBand.Key, Geschwindigkeit = spedBand.Value
                    };

                    db.Add(SpVKoor);
                    speedttb.hat_V_Koor.Add(SpVKoor);
                }
                db.Add(speedttb);
            }

            return ok_civilAlignment;
        }

    }
}
