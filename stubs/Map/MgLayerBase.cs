// Stand-in for the MapGuide layer classes (OSGeo.MapGuide): a layer names its feature source, feature
// class and geometry property; the collection holds the layers of a map.
using System.Collections;
using Autodesk.Gis.Map.Platform;

namespace OSGeo.MapGuide
{
    public partial class MgLayerBase
    {
        internal MgLayerBase(MapFeatureSource source, string name, string className)
        {
            Source = source;
            Name = name;
            ClassName = className;
        }
        internal MapFeatureSource Source { get; }
        internal string ClassName { get; }
        public string Name { get; }
        public string FeatureSourceId => Source.ResourceId;
        public string GetFeatureSourceId() => FeatureSourceId;
        /// <summary>The class name qualified by its schema, as SelectFeatures takes it.</summary>
        public string GetFeatureClassName() => Source.Schema + ":" + ClassName;
        public MgClassDefinition GetClassDefinition() => new MgClassDefinition(Source.Class(ClassName));
        public string GetFeatureGeometryName() => GetClassDefinition().GeometryName;
    }

    public partial class MgLayerCollection : IEnumerable<MgLayerBase>
    {
        private readonly List<MgLayerBase> layers;
        internal MgLayerCollection(IEnumerable<MgLayerBase> layers) { this.layers = layers.ToList(); }
        public MgLayerBase GetItem(string name) =>
            layers.FirstOrDefault(l => l.Name == name) ?? throw new ArgumentException($"The map has no layer {name}.");
        public IEnumerator<MgLayerBase> GetEnumerator() => layers.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
