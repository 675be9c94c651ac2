/*
 * Collects curve entities from the working drawing, either for export or for layer mapping. Both
 * public methods run inside TransactionHelper.Wrap and scan the same seven entity types in the
 * same order: Line, Polyline3d, Polyline2d, Polyline, Arc, Circle and FeatureLine. GetLinesIds
 * turns each entity into an ExportableLine. It gets the geometry from LinesInfo and the
 * Fachbedeutung from the selected StateData, looked up by layer name. GetLineMappingObject instead
 * hands each entity to CreateMapppingObject, which keeps one MappingObject per layer and picks its
 * default setting. Both return lists sorted by layer name, and any entity that fails is skipped
 * without notice.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Utilities;
using OKSTRA.Model.Export;
using OKSTRA.Model.Mapper;
using OKSTRA.Model.OklabiHelper;
using OKSTRA.Model.Properties;
using OKSTRA.Model.SettingsDataBase;
using System.Collections.Generic;
using System.Linq;

namespace OKSTRA.Model.CivilHelper
{
    /// <summary>
    /// Вспомогательные методы для сбора линий чертежа
    /// </summary>
    public class LinesHelper
    {
        /// <summary>
        /// Получение списка линий на сцене
        /// </summary>
        /// <returns></returns>
        public static List<OKSTRA.Model.Export.ExportableLine> GetLinesIds(StateData selectedStateData)
        {
            // The lambda below captures this list and fills it. Each of the seven loops adds at
            // most one entry per entity of its type. The list ends up holding every scanned entity
            // whose conversion did not throw.
            List<OKSTRA.Model.Export.ExportableLine> ListofExportableLines = new List<OKSTRA.Model.Export.ExportableLine>();
            TransactionHelper.Wrap(new System.Action<Transaction>((Transaction ta) =>
            {
                // Only the working database is scanned, so entities in other open drawings are
                // never collected.
                Database sourceDw = HostApplicationServices.WorkingDatabase;
                // Line
                foreach (ObjectId<Autodesk.AutoCAD.DatabaseServices.Line> id in sourceDw.GetAllObjectIdsOfType<Autodesk.AutoCAD.DatabaseServices.Line>())
                {
                    // Each entity has its own try block. An entity that fails to open, cast or
                    // convert is dropped and the scan moves on to the next one. Because the catch
                    // is empty, the caller gets no sign that anything was skipped.
                    try
                    {
                        OKSTRA.Model.Export.ExportableLine LineToExport = new ExportableLine(id.OId);
                        Entity line = (Entity)ta.GetObject(id.OId, OpenMode.ForRead);
                        Autodesk.AutoCAD.DatabaseServices.Line entline = (Autodesk.AutoCAD.DatabaseServices.Line)line;
                        LineToExport.LayerName = entline.Layer;
                        LineToExport.Type = OKSTRA.Model.Export.LineType.Line;
                        // GetLineInfo picks the converter by runtime type name. If it returns null
                        // for a name it does not know, this call throws and the catch below skips
                        // the entity.
                        LineToExport.geometryInfo = LinesInfo.GetLineInfo(line).GetSegments(ta);
                        // The layer name is the only entity property passed to the lookup, always
                        // with FachDataType.Line. Entities on one layer therefore share the same
                        // lookup input whatever their type.
                        LineToExport.Fachbedeutung = selectedStateData.GetFachbedeutungByComparer(entline.Layer, FachDataType.Line);
                        ListofExportableLines.Add(LineToExport);
                    }
                    catch { }
                };
                // Line3d
                foreach (ObjectId<Autodesk.AutoCAD.DatabaseServices.Polyline3d> id in sourceDw.GetAllObjectIdsOfType<Autodesk.AutoCAD.DatabaseServices.Polyline3d>())
                {
                    try
                    {
                        // The steps match the Line loop; only the cast target and the LineType
                        // differ. Poly3dObject opens each vertex through this same transaction,
                        // which is why ta is passed to GetSegments.
                        OKSTRA.Model.Export.ExportableLine LineToExport = new ExportableLine(id.OId);
                        Entity line = (Entity)ta.GetObject(id.OId, OpenMode.ForRead);
                        Autodesk.AutoCAD.DatabaseServices.Polyline3d entline = (Autodesk.AutoCAD.DatabaseServices.Polyline3d)line;
                        LineToExport.LayerName = entline.Layer;
                        LineToExport.Type = OKSTRA.Model.Export.LineType.Polyline3d;
                        LineToExport.geometryInfo = LinesInfo.GetLineInfo(line).GetSegments(ta);
                        LineToExport.Fachbedeutung = selectedStateData.GetFachbedeutungByComparer(entline.Layer, FachDataType.Line);
                        ListofExportableLines.Add(LineToExport); 
                    }
                    catch { }
                };
                // Line2d
                foreach (ObjectId<Autodesk.AutoCAD.DatabaseServices.Polyline2d> id in sourceDw.GetAllObjectIdsOfType<Autodesk.AutoCAD.DatabaseServices.Polyline2d>())
                {
					try
                    {
						// Poly2dObject has no try of its own. A vertex that fails to open throws
						// out of GetSegments into this loop's catch, and the whole polyline is
						// dropped.
						OKSTRA.Model.Export.ExportableLine LineToExport = new ExportableLine(id.OId);
						Entity line = (Entity)ta.GetObject(id.OId, OpenMode.ForRead);
						Autodesk.AutoCAD.DatabaseServices.Polyline2d entline = (Autodesk.AutoCAD.DatabaseServices.Polyline2d)line;
						LineToExport.LayerName = entline.Layer;
						LineToExport.Type = OKSTRA.Model.Export.LineType.Polyline2d;
						LineToExport.geometryInfo = LinesInfo.GetLineInfo(line).GetSegments(ta);
                        LineToExport.Fachbedeutung = selectedStateData.GetFachbedeutungByComparer(entline.Layer, FachDataType.Line);
                        ListofExportableLines.Add(LineToExport); 
                    }
					catch { }
                }
                // Polyline
                foreach (ObjectId<Autodesk.AutoCAD.DatabaseServices.Polyline> id in sourceDw.GetAllObjectIdsOfType<Autodesk.AutoCAD.DatabaseServices.Polyline>())
                {
					try
                    {
						// Lightweight polylines are split into segments by
						// GeometryInfo.GetPolylineSegments, reached through PolyObject.
						OKSTRA.Model.Export.ExportableLine LineToExport = new ExportableLine(id.OId);
						Entity line = (Entity)ta.GetObject(id.OId, OpenMode.ForRead);
						Autodesk.AutoCAD.DatabaseServices.Polyline entline = (Autodesk.AutoCAD.DatabaseServices.Polyline)line;
						LineToExport.LayerName = entline.Layer;
						LineToExport.Type = OKSTRA.Model.Export.LineType.Polyline;
						LineToExport.geometryInfo = LinesInfo.GetLineInfo(line).GetSegments(ta);
						LineToExport.Fachbedeutung = selectedStateData.GetFachbedeutungByComparer(entline.Layer, FachDataType.Line);
                        ListofExportableLines.Add(LineToExport); 
                    }
					catch { }
                }
                // Arc
                foreach (ObjectId<Autodesk.AutoCAD.DatabaseServices.Arc> id in sourceDw.GetAllObjectIdsOfType<Autodesk.AutoCAD.DatabaseServices.Arc>())
                {
					try
                    {
                        // An arc is stored as a single three-point circular segment, built by
                        // ArcObject.
                        OKSTRA.Model.Export.ExportableLine LineToExport = new ExportableLine(id.OId);
						Entity line = (Entity)ta.GetObject(id.OId, OpenMode.ForRead);
						Autodesk.AutoCAD.DatabaseServices.Arc entline = (Autodesk.AutoCAD.DatabaseServices.Arc)line;
						LineToExport.LayerName = entline.Layer;
						LineToExport.Type = OKSTRA.Model.Export.LineType.Arc;
						LineToExport.geometryInfo = LinesInfo.GetLineInfo(line).GetSegments(ta);
						LineToExport.Fachbedeutung = selectedStateData.GetFachbedeutungByComparer(entline.Layer, FachDataType.Line);
                        ListofExportableLines.Add(LineToExport); 
                    }
					catch { }
                }
                // Circle
                foreach (ObjectId<Autodesk.AutoCAD.DatabaseServices.Circle> id in sourceDw.GetAllObjectIdsOfType<Autodesk.AutoCAD.DatabaseServices.Circle>())
                {
                    try                    
                    {
                        // A circle becomes two half-circle segments, so its geometry list holds
                        // two entries rather than one.
                        OKSTRA.Model.Export.ExportableLine LineToExport = new ExportableLine(id.OId);
						Entity line = (Entity)ta.GetObject(id.OId, OpenMode.ForRead);
						Autodesk.AutoCAD.DatabaseServices.Circle entline = (Autodesk.AutoCAD.DatabaseServices.Circle)line;
						LineToExport.LayerName = entline.Layer;
						LineToExport.Type = OKSTRA.Model.Export.LineType.Circle;
						LineToExport.geometryInfo = LinesInfo.GetLineInfo(line).GetSegments(ta);
						LineToExport.Fachbedeutung = selectedStateData.GetFachbedeutungByComparer(entline.Layer, FachDataType.Line);
                        ListofExportableLines.Add(LineToExport); 
                    }
					catch { }
                }
                // Featureline
                foreach (ObjectId<Autodesk.Civil.DatabaseServices.FeatureLine> id in sourceDw.GetAllObjectIdsOfType<Autodesk.Civil.DatabaseServices.FeatureLine>())
                {
					try
                    {
						// Type and layer come from the feature line itself, but FeatureObject
						// builds the geometry from its BaseCurve.
						OKSTRA.Model.Export.ExportableLine LineToExport = new ExportableLine(id.OId);
						Entity line = (Entity)ta.GetObject(id.OId, OpenMode.ForRead);
						Autodesk.Civil.DatabaseServices.FeatureLine entline = (Autodesk.Civil.DatabaseServices.FeatureLine)line;
						LineToExport.LayerName = entline.Layer;
						LineToExport.Type = OKSTRA.Model.Export.LineType.FeatureLine;
						LineToExport.geometryInfo = LinesInfo.GetLineInfo(line).GetSegments(ta);
						LineToExport.Fachbedeutung = selectedStateData.GetFachbedeutungByComparer(entline.Layer, FachDataType.Line);
						ListofExportableLines.Add(LineToExport); 
                    }
					catch { }
                }; 
            }), false, false, false);
            // OrderBy is a stable sort, so entries on the same layer keep the loop order: Line,
            // Polyline3d, Polyline2d, Polyline, Arc, Circle, then FeatureLine. Layer names are
            // compared with the default culture-aware string comparer.
            return ListofExportableLines.OrderBy(l => l.LayerName).ToList();
        }

        /// <summary>
        /// Получение объектов сопоставления для слоёв линий на сцене
        /// </summary>
        /// <returns></returns>
        public static List<MappingObject> GetLineMappingObject(List<SettingData> allFachDatas)
        {
            // One mapping row is built per distinct layer that carries at least one of the seven
            // types, not one per entity. The same list is passed to CreateMapppingObject on every
            // call, and that method removes duplicates against it.
            List<MappingObject> ListofExportableLines = new List<MappingObject>();
            TransactionHelper.Wrap(new System.Action<Transaction>((Transaction ta) =>
            {
                Database sourceDw = HostApplicationServices.WorkingDatabase;
                // Line
                foreach (ObjectId<Autodesk.AutoCAD.DatabaseServices.Line> id in sourceDw.GetAllObjectIdsOfType<Autodesk.AutoCAD.DatabaseServices.Line>())
                {
                    // The loop order decides which entity first introduces a layer. A row depends
                    // only on the layer name, though, so the result is the same whichever entity
                    // comes first.
                    CreateMapppingObject(ta, id.OId, ListofExportableLines, allFachDatas);
                };
                // Line3d
                foreach (ObjectId<Autodesk.AutoCAD.DatabaseServices.Polyline3d> id in sourceDw.GetAllObjectIdsOfType<Autodesk.AutoCAD.DatabaseServices.Polyline3d>())
                {
                    CreateMapppingObject(ta, id.OId, ListofExportableLines, allFachDatas);
                };
                // Line2d
                foreach (ObjectId<Autodesk.AutoCAD.DatabaseServices.Polyline2d> id in sourceDw.GetAllObjectIdsOfType<Autodesk.AutoCAD.DatabaseServices.Polyline2d>())
                {
                    CreateMapppingObject(ta, id.OId, ListofExportableLines, allFachDatas);
                }
                // Polyline
                foreach (ObjectId<Autodesk.AutoCAD.DatabaseServices.Polyline> id in sourceDw.GetAllObjectIdsOfType<Autodesk.AutoCAD.DatabaseServices.Polyline>())
                {
                    CreateMapppingObject(ta, id.OId, ListofExportableLines, allFachDatas);
                }
                // Arc
                foreach (ObjectId<Autodesk.AutoCAD.DatabaseServices.Arc> id in sourceDw.GetAllObjectIdsOfType<Autodesk.AutoCAD.DatabaseServices.Arc>())
                {
                    CreateMapppingObject(ta, id.OId, ListofExportableLines, allFachDatas);
                }
                // Circle
                foreach (ObjectId<Autodesk.AutoCAD.DatabaseServices.Circle> id in sourceDw.GetAllObjectIdsOfType<Autodesk.AutoCAD.DatabaseServices.Circle>())
                {
                    CreateMapppingObject(ta, id.OId, ListofExportableLines, allFachDatas);
                }
                // Featureline
                foreach (ObjectId<Autodesk.Civil.DatabaseServices.FeatureLine> id in sourceDw.GetAllObjectIdsOfType<Autodesk.Civil.DatabaseServices.FeatureLine>())
                {
                    CreateMapppingObject(ta, id.OId, ListofExportableLines, allFachDatas);
                }
            }), false, false, false);
            // Sorting by Comparer, which holds the layer name, puts the rows in layer order
            // regardless of which type introduced each layer.
            return ListofExportableLines.OrderBy(l => l.Comparer).ToList();
        }

        /// <summary>
        /// Adds a MappingObject for the entity's layer unless one with that Comparer already
        /// exists. Matching is exact string equality, so layers "Road" and "road" produce two rows.
        /// </summary>
        private static void CreateMapppingObject(Transaction ta, ObjectId curveId, List<MappingObject> ListofExportableLines, List<SettingData> allFachDatas)
        {
            try
            {
                Entity line = (Entity)ta.GetObject(curveId, OpenMode.ForRead);
                // Every type the caller scans is cast to Curve here. An object that is not a Curve
                // throws, and the catch leaves the list unchanged.
                Curve entline = (Curve)line;

                if (!ListofExportableLines.Any(d => d.Comparer == entline.Layer))
                {
                    // The default setting is the first one whose Comparer equals the layer,
                    // otherwise the first whose Description equals Settings.Default.Sonstiges,
                    // otherwise the first setting. Example: with settings [A(Comparer "Curb"),
                    // B(Description Sonstiges)], layer "Curb" gets A and layer "Edge" gets B. If
                    // neither test matches, A is used as the first entry. An empty list yields a
                    // new SettingData. A null list throws at Count, and the catch skips the layer.
                    var defData = allFachDatas.Count > 0
                        ? allFachDatas?.FirstOrDefault(f => f.Comparer == entline.Layer)
                        ?? allFachDatas?.FirstOrDefault(f => f.Description == Settings.Default.Sonstiges) ?? allFachDatas?.First()
                        : new SettingData();
                    // The choice list holds the Name of every setting in the given order,
                    // duplicates included. The preselected entry is the default's Name, both value
                    // fields start empty, and every row uses the line icon.
                    MappingObject pyt = new MappingObject(allFachDatas.Select(d => d.Name).ToList(), comp: entline.Layer, v1: "", v2: "", selectedFachdata: defData.Name, icon: Resources.LineImg.ToImageSource());
                    ListofExportableLines.Add(pyt);
                }
            }
            catch { }
        }
    }
}
