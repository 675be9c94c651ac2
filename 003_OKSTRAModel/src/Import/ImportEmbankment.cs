/*
 * Draws embankment hatches for checked embankment entries. For each linked OKSTRA Boeschung, it
 * turns every Oberkante and Unterkante line geometry into a polyline on the entry's layer and
 * collects the ids as upper and lower curves. It then builds a hatch boundary between them and has
 * an EmbankmentHatch draw it in the layer's color. The current document's
 * EmbankmentHatchesLinkManager is handed to each hatch.
 */
using Autodesk.AutoCAD.DatabaseServices;
using C3D.EmbankmentHatches;
using OKSTRA.Model.CivilHelper;
using System.Collections.Generic;

namespace OKSTRA.Model.Import
{
    public class ImportEmbankment
    {
        public static void Execute(Transaction ta, ImportModel importModel, Autodesk.AutoCAD.DatabaseServices.BlockTableRecord TableRecord)
        {
            foreach (var exEmb in importModel.EmbankmentToImport)
            {
                if (!exEmb.IsChecked) continue;

                // Each linked Boeschung gets its own hatch, so one entry can produce several.
                foreach (Oklabi.NET.Wrapper.Boeschung LinkedObject in exEmb.LinkedEmbankmentObjects)
                {
                    List<AutoCAD.Extensions.DatabaseServices.ObjectId<Curve>> UpperEdgeIds = new List<AutoCAD.Extensions.DatabaseServices.ObjectId<Curve>>();
                    foreach (var Edge in LinkedObject.hat_Oberkante)
                    {
                        // layerID is cast to ObjectId and used both as the polyline layer and as
                        // the hatch layer, so it must hold a layer id.
                        var boeschung = GeometryConverter.GetPolyline(Edge.Liniengeometrie, (ObjectId)exEmb.layerID, ta, TableRecord);
                        UpperEdgeIds.Add((AutoCAD.Extensions.DatabaseServices.ObjectId<Curve>)boeschung.Id);
                    }
                    List<AutoCAD.Extensions.DatabaseServices.ObjectId<Curve>> LowerEdgeIds = new List<AutoCAD.Extensions.DatabaseServices.ObjectId<Curve>>();
                    foreach (var Edge in LinkedObject.hat_Unterkante)
                    {
                        var boeschung = GeometryConverter.GetPolyline(Edge.Liniengeometrie, (ObjectId)exEmb.layerID, ta, TableRecord);
                        LowerEdgeIds.Add((AutoCAD.Extensions.DatabaseServices.ObjectId<Curve>)boeschung.Id);
                    }
                    EmbankmentHatch embankmentHatch = new EmbankmentHatch(new EditHatchDialogModel(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument)
                    {
                        Boundary = HatchBoundary.FromUpperAndLowerCurve(UpperEdgeIds, LowerEdgeIds),
                        LinesOn = false,
                        HatchColor = GetLayerColor((ObjectId)exEmb.layerID, ta),
                        HatchLayer = exEmb.layerID,

                    }, AutoCAD.Extensions.Runtime.DocumentEventHandlers.Get<EmbankmentHatchesLinkManager>(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument));

                    embankmentHatch.Draw();
                }
            }
        }

        /// <summary>
        /// layerid must refer to a LayerTableRecord, because any other object gives null from the
        /// as cast and a NullReferenceException on Color.
        /// </summary>
        public static Autodesk.AutoCAD.Colors.Color GetLayerColor(ObjectId layerid, Transaction ta)
        {
            Autodesk.AutoCAD.DatabaseServices.LayerTableRecord layer = ta.GetObject(layerid, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.LayerTableRecord;
            return layer.Color;
        }
    }
}
