/*
 * Gathers ObjectIds of a fixed set of AutoCAD and Civil 3D entity types from the current drawing
 * so they can be used by the GAEB import. GetSupportedCivilObjects collects every supported type
 * in one transaction opened through the Wrap extension. GetCivilObjectsOnLayer narrows this by
 * layer name and by German category strings from an ItemViewModel, and runs inside a transaction
 * the caller supplies. GetParcelSegmentIDS reads a parcel's segments through its COM object.
 * GetCorridorSolids builds on GetAllSolids and keeps only solids whose CorridorSolidProperties
 * carry a corridor name.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions;
using AutoCAD.Extensions.DatabaseServices;
using GaebImport.Model.ViewModels;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.DatabaseServices;
using CivilApplication = Autodesk.Civil.ApplicationServices.CivilApplication;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace GaebImport.Model.Common
{
    public class CivilHelper
    {
        /// <summary>
        /// Builds one list by appending ids group by group in a fixed order: COGO points, lines, 3D
        /// polylines, 2D polylines, lightweight polylines, feature lines, arcs, circles, hatches,
        /// parcels, pipes, structures, pressure pipes, pressure fittings and then 3D solids.
        /// Callers that rely on position see the ids in that grouping. An empty drawing yields an
        /// empty list, not null.
        /// </summary>
        public static List<ObjectId> GetSupportedCivilObjects()
        {
            List<ObjectId> IDS = new List<ObjectId>();

            var db = HostApplicationServices.WorkingDatabase;
            // The work runs inside the lambda so that the ids are read while the transaction from
            // Wrap is open. The parcel loop below depends on this, because it calls GetObject on
            // each id.
            db.Wrap(ta =>
            {
                // COGO points come from the Civil document's point collection rather than from a
                // database type scan. They are added as plain ObjectIds without conversion.
                var allCogoPointIds = CivilApplication.ActiveDocument.CogoPoints;
                if (allCogoPointIds.Count() > 0)
                {
                    IDS.AddRange(allCogoPointIds);
                }

                // Get all lines (autocad) in the current drawing
                var allLinesIds = db.GetAllObjectIdsOfType<Line>().Select(id => id.OId);
                // A Count() > 0 guard appears before each AddRange. It only skips the call when
                // nothing matched, since adding an empty sequence would leave the list unchanged.
                if (allLinesIds.Count() > 0)
                {
                    IDS.AddRange(allLinesIds);
                }

                // Get all Polyline3ds (autocad) in the current drawing
                var allPolyline2Ds = db.GetAllObjectIdsOfType<Polyline3d>().Select(id => id.OId);
                if (allPolyline2Ds.Count() > 0)
                {
                    IDS.AddRange(allPolyline2Ds);
                }

                // Get all Polyline2ds (autocad) in the current drawing
                var allPolyline3Ds = db.GetAllObjectIdsOfType<Polyline2d>().Select(id => id.OId);
                if (allPolyline3Ds.Count() > 0)
                {
                    IDS.AddRange(allPolyline3Ds);
                }

                // Polyline is the lightweight polyline class, separate from Polyline2d, so it
                // needs its own scan.
                var allPolylines = db.GetAllObjectIdsOfType<Polyline>().Select(id => id.OId);
                if (allPolylines.Count() > 0)
                {
                    IDS.AddRange(allPolylines);
                }

                // Get all Feature lines (civil) in the current drawing
                var allFeatureLines = db.GetAllObjectIdsOfType<FeatureLine>().Select(id => id.OId);
                if (allFeatureLines.Count() > 0)
                {
                    IDS.AddRange(allFeatureLines);
                }

                // Get all arcs (autocad) in the current drawing
                var allArcs = db.GetAllObjectIdsOfType<Arc>().Select(id => id.OId);
                if (allArcs.Count() > 0)
                {
                    IDS.AddRange(allArcs);
                }

                // Get all circles (autocad) in the current drawing
                var allCircles = db.GetAllObjectIdsOfType<Circle>().Select(id => id.OId);
                if (allCircles.Count() > 0)
                {
                    IDS.AddRange(allCircles);
                }

                // Get all Hatches (autocad) in the current drawing
                var allHatches = db.GetAllObjectIdsOfType<Hatch>().Select(id => id.OId);
                if (allHatches.Count() > 0)
                {
                    IDS.AddRange(allHatches);
                }


                // Parcels are looked up by RXClass instead of through the generic overload. Each
                // id is then opened for read, and it is added only if the opened object really is
                // a Parcel.
                var allParcels = db.GetAllObjectIdsOfType(RXObject.GetClass(typeof(Parcel)));
                if (allParcels.Count() > 0)
                {
                    foreach (var id in allParcels)
                    {
                        if (id.GetObject(OpenMode.ForRead) is Parcel parcel)
                        {
                            IDS.Add(id);
                        }
                    }
                }
                var allPipes = db.GetAllObjectIdsOfType<Pipe>().Select(id => id.OId);
                if (allPipes.Count() > 0)
                {
                    IDS.AddRange(allPipes);
                }
                var allStructures = db.GetAllObjectIdsOfType<Structure>().Select(id => id.OId);
                if (allStructures.Count() > 0)
                {
                    IDS.AddRange(allStructures);
                }

                var allPLines = db.GetAllObjectIdsOfType<PressurePipe>().Select(id => id.OId);
                if (allPLines.Count() > 0)
                {
                    IDS.AddRange(allPLines);
                }
                var allPFittings = db.GetAllObjectIdsOfType<PressureFitting>().Select(id => id.OId);
                if (allPFittings.Count() > 0)
                {
                    IDS.AddRange(allPFittings);
                }

                // Get all 3d solids
                var allSolids = db.GetAllObjectIdsOfType<Solid3d>().Select(id => id.OId);
                if (allSolids.Count() > 0)
                {
                    IDS.AddRange(allSolids);
                }

            }, false);

            return IDS;
        }

        /// <summary>
        /// Copies an ObjectIdCollection into a List in enumeration order. Duplicates are kept, and
        /// an empty collection gives an empty list.
        /// </summary>
        public static List<ObjectId> GetListOfIDS(ObjectIdCollection IDS)
        {
            var resultIds = new List<ObjectId>();
            foreach (ObjectId id in IDS)
            {
                resultIds.Add(id);
            }
            return resultIds;
        }

        /// <summary>
        /// Reaches the parcel's loops through late binding on its COM object. Only loop index 0 is
        /// read. Each segment's COM object is turned back into an ObjectId with FromAcadObject.
        /// </summary>
        public static List<ObjectId> GetParcelSegmentIDS(Parcel parcel, Transaction ta)
        {
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            var civilDoc = CivilApplication.ActiveDocument;

            var loops = ((dynamic)parcel.AcadObject).ParcelLoops;
            var segments = loops[0];
            var resultIds = new List<ObjectId>();
            for (int i = 0; i < segments.Count; i++)
            {
                ObjectId id = Autodesk.Civil.DatabaseServices.DBObject.FromAcadObject(segments[i].ParcelSegment);
                // The Contains check drops repeated segment ids and keeps the order of first
                // appearance. For example, segments A, B, A give the result [A, B].
                if (!resultIds.Contains(id))
                {
                    resultIds.Add(id);
                }
            }
            return resultIds;
        }

        /// <summary>
        /// Matches each selected category string exactly against the branches below and appends the
        /// matching entities on the model's layer. Ids are compared by layer name. Any exception is
        /// swallowed, so the method returns whatever was collected before the failure.
        /// </summary>
        public static List<ObjectId> GetCivilObjectsOnLayer(Transaction ta, ItemViewModel model)
        {
            var civilObjectsIds = new List<ObjectId>();
            try
            {
                // OfType<string> silently skips non-string entries in SelectedTypes. A category
                // listed twice is processed twice, and its ids are appended twice.
                var types = model.SelectedTypes.OfType<string>();
                var db = Application.DocumentManager.MdiActiveDocument.Database;
                // The layer record is needed only for its Name. The object-on-layer filters below
                // all compare against that name, so model.Layer must be a valid LayerTableRecord
                // id in this transaction.
                var layer = (LayerTableRecord)ta.GetObject(model.Layer, OpenMode.ForWrite);
                foreach (var type in types)
                {
                    if (type == "Punkte")
                    {
                        var ids = CivilApplication.ActiveDocument.CogoPoints
                                    .Where(id => id.GetLayerName() == layer.Name);
                        if (ids.Count() > 0)
                        {
                            civilObjectsIds.AddRange(ids);
                        }
                    }
                    else if (type == "Linien")
                    {
                        // "Linien" scans by the Curve type as a whole rather than by each concrete
                        // line class as GetSupportedCivilObjects does.
                        var allLinesIds = db.GetAllObjectIdsOfType<Curve>()
                            .Where(id => id.OId.GetLayerName() == layer.Name)
                            .Select(id => id.OId);
                        if (allLinesIds.Count() > 0)
                        {
                            civilObjectsIds.AddRange(allLinesIds);
                        }
                    }
                    else if (type == "Flächen")
                    {
                        // "Flächen" gathers both hatches and parcels on the layer. For example,
                        // one hatch and two parcels on the layer add three ids, with the hatch
                        // first.
                        var allHatches = db.GetAllObjectIdsOfType<Hatch>()
                            .Where(id => id.OId.GetLayerName() == layer.Name)
                            .Select(id => id.OId);
                        if (allHatches.Count() > 0)
                        {
                            civilObjectsIds.AddRange(allHatches);
                        }
                        var allParcels = db.GetAllObjectIdsOfType<Parcel>()
                            .Where(id => id.OId.GetLayerName() == layer.Name)
                            .Select(id => id.OId);
                        if (allParcels.Count() > 0)
                        {
                            civilObjectsIds.AddRange(allParcels);
                        }
                    }
                    else if (type == "Kanalnetze")
                    {
                        // "Kanalnetze" adds gravity pipes and then structures.
                        var allPipes = db.GetAllObjectIdsOfType<Pipe>()
                            .Where(id => id.OId.GetLayerName() == layer.Name)
                            .Select(id => id.OId);
                        if (allPipes.Count() > 0)
                        {
                            civilObjectsIds.AddRange(allPipes);
                        }
                        var allStructures = db.GetAllObjectIdsOfType<Structure>()
                            .Where(id => id.OId.GetLayerName() == layer.Name)
                            .Select(id => id.OId);
                        if (allStructures.Count() > 0)
                        {
                            civilObjectsIds.AddRange(allStructures);
                        }
                    }
                    else if (type == "Druckleitungsnetze")
                    {
                        // "Druckleitungsnetze" adds pressure pipes and then pressure fittings.
                        var allPipes = db.GetAllObjectIdsOfType<PressurePipe>()
                            .Where(id => id.OId.GetLayerName() == layer.Name)
                            .Select(id => id.OId);
                        if (allPipes.Count() > 0)
                        {
                            civilObjectsIds.AddRange(allPipes);
                        }
                        var allFittings = db.GetAllObjectIdsOfType<PressureFitting>()
                            .Where(id => id.OId.GetLayerName() == layer.Name)
                            .Select(id => id.OId);
                        if (allFittings.Count() > 0)
                        {
                            civilObjectsIds.AddRange(allFittings);
                        }
                    }
                    else if (type == "Volumenobjekte")
                    {
                        // "Volumenobjekte" adds 3D solids on the layer. Any category string not
                        // matched by a branch adds nothing and raises no error.
                        var allSolids = db.GetAllObjectIdsOfType<Solid3d>()
                            .Where(id => id.OId.GetLayerName() == layer.Name)
                            .Select(id => id.OId);
                        if (allSolids.Count() > 0)
                        {
                            civilObjectsIds.AddRange(allSolids);
                        }
                    }
                }

            }
            catch
            {

            }
            return civilObjectsIds;
        }

        /// <summary>
        /// Returns the typed ids of every Solid3d in the working database. Putting them in a
        /// HashSet removes any repeated id.
        /// </summary>
        public static HashSet<ObjectId<Solid3d>> GetAllSolids()
        {
            var db = HostApplicationServices.WorkingDatabase;
            return db.GetAllObjectIdsOfType<Solid3d>().ToHashSet();
        }


        /// <summary>
        /// Opens each solid for read inside a TransactionHelper.Wrap transaction and builds
        /// CorridorSolidProperties from its id. A solid is kept only when its CorridorName is
        /// non-empty. For example, three solids where one has a corridor name give a dictionary
        /// with one entry.
        /// </summary>
        public static Dictionary<ObjectId, CorridorSolidProperties> GetCorridorSolids()
        {
            var solidIds = GetAllSolids();
            var ids = new Dictionary<ObjectId, CorridorSolidProperties>();
            TransactionHelper.Wrap((ta) =>
            {
                foreach (var item in solidIds)
                {
                    var dbObj = (Solid3d)ta.GetObject(item, OpenMode.ForRead);
                    PropertyDataServices.GetPropertySets(dbObj);
                    var solidProperties = CorridorSolidProperties.Initialise(item);
                    if (!string.IsNullOrEmpty(solidProperties.CorridorName))
                    {
                        // Dictionary.Add throws on a duplicate key. The keys come from the HashSet
                        // returned by GetAllSolids, so each id arrives only once.
                        ids.Add(item, solidProperties);
                    }
                }
            }, false);
            return ids;
        }
    }
}
