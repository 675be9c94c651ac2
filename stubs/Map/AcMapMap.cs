// Stand-in for the Map 3D platform API (Autodesk.Gis.Map.Platform): the current map of the active
// drawing with its layers, the Map selection (the Map features among the drawing's selected objects,
// that is the implied selection) and the service factory.
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using OSGeo.MapGuide;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.Gis.Map.Platform
{
    public partial class AcMapLayer : MgLayerBase
    {
        internal AcMapLayer(MapFeatureSource source, string name, string className) : base(source, name, className) { }
    }

    public partial class AcMapMap
    {
        private AcMapMap(Document document) { Document = document; }
        internal Document Document { get; }

        public static AcMapMap GetCurrentMap() => new AcMapMap(AcApp.DocumentManager.MdiActiveDocument);

        /// <summary>The layers of all feature sources in the drawing, in drawing order.</summary>
        public MgLayerCollection GetLayers() => new MgLayerCollection(
            Document.Database.AllObjects.OfType<MapFeatureSource>().Where(s => !s.IsErased).OrderBy(s => s.Handle.Value)
                .SelectMany(s => s.Layers.Select(l => new AcMapLayer(s, (string)l["name"], (string)l["class"]))));
    }

    public partial class AcMapSelection
    {
        private readonly List<MapFeature> features;

        /// <summary>The features of the map that are selected in its drawing.</summary>
        public AcMapSelection(AcMapMap map)
        {
            var implied = map.Document.Editor.SelectImplied();
            features = implied.Status == PromptStatus.OK
                ? implied.Value.GetObjectIds().Select(id => id.Target).OfType<MapFeature>().ToList()
                : new List<MapFeature>();
        }

        /// <summary>A filter on the identity property that matches the selected features of the layer's class (none if none is).</summary>
        public string GenerateFilter(MgLayerBase layer, string featureClassName)
        {
            var identity = layer.GetClassDefinition().Identity;
            var terms = features.Where(f => f.SourceId == layer.Source.ObjectId && f.ClassName == layer.ClassName)
                .Select(f => f.Values[identity])
                .Select(v => v is System.Text.Json.Nodes.JsonValue j && j.TryGetValue<double>(out _) ? v.ToString() : "'" + v?.ToString().Replace("'", "''") + "'")
                .Select(v => identity + " = " + v).ToList();
            return terms.Count > 0 ? string.Join(" OR ", terms) : identity + " = NULL";
        }
    }

    public static partial class AcMapServiceFactory
    {
        public static MgService GetService(int serviceType) => serviceType == MgServiceType.FeatureService
            ? new MgFeatureService(AcApp.DocumentManager.MdiActiveDocument.Database)
            : throw new NotSupportedException("Only the feature service is served.");
    }
}
