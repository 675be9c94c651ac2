/*
 * Creates one Civil 3D alignment for each checked entry in the alignment list. Each entry's
 * OkstraType is matched to an OKSTRA Achse by its Bezeichnung, and the geometry, profiles and a
 * design speed are then taken from that Achse. It returns a map from each OkstraType to the unique
 * alignment name it received, which the corridor and ImportSE steps use to find the new
 * alignments.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.Settings;
using OKSTRA.Model.CivilHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OKSTRA.Model.Import
{
    public class ImportAlignment
    {
        public static Dictionary<string, string> Execute(Transaction ta, ImportModel importModel, Autodesk.AutoCAD.DatabaseServices.BlockTableRecord TableRecord)
        {
            Dictionary<string, string> AddedAlignments = new Dictionary<string, string>();
            foreach (var exAlig in importModel.AlignmentToImport)
            {
                if (!exAlig.IsChecked) continue;

                // First throws if no Achse has this Bezeichnung, which ends the loop and the whole
                // method.
                Oklabi.NET.Wrapper.Achse selectedAlignment = importModel.AllAlignmentObjects.First(a => a.Bezeichnung == exAlig.OkstraType);

                SettingsObjectLayer layer = importModel.civilDocument.Settings.DrawingSettings.ObjectLayerSettings.GetObjectLayerSetting(SettingsObjectLayerType.Alignment);
                // The returned name can differ from OkstraType, so the map stores the pair.
                string AlignmentName = Alignment.GetNextUniqueName(exAlig.OkstraType);
                // Add throws if two checked entries share the same OkstraType.
                AddedAlignments.Add(exAlig.OkstraType, AlignmentName);
                // Style must be a member name of AlignmentTypeGerman, or Enum.Parse throws. The
                // value is then cast to the Civil AlignmentType, so the two enums must share
                // numeric values.
                AlignmentTypeGerman type = (AlignmentTypeGerman)Enum.Parse(typeof(AlignmentTypeGerman), exAlig.Style);
                ObjectId alignmentId = Alignment.Create(importModel.civilDocument, AlignmentName, ObjectId.Null, layer.LayerId, exAlig.Style1, exAlig.Style2, (AlignmentType)type);

                AlignmentHelper.AddAlignmentEntitiesNew(
                    ta,
                    alignmentId,
                    selectedAlignment.hat_Achselement
                    );
                ProfileHelper.AddProfileEntities(ta, importModel, exAlig, selectedAlignment, alignmentId);

                // Only the first Geschwindigkeitsband is used, and null is passed when there is
                // none.
                AlignmentHelper.AddDesignSpeed(ta, alignmentId, selectedAlignment.hat_Geschwindigkeitsband.FirstOrDefault());

            }
            return AddedAlignments;
        }
    }
}
