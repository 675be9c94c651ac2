// Stand-in for the BIM service's database: the catalogue file (catalogue.xml) of BIM keys, each with its
// description, work items with prices, taxonomies and DIN SPEC feature set, in the service's own data types.
using System.Xml.Serialization;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;

namespace BimService
{
    [XmlRoot("Catalogue", Namespace = BimServer.DataNamespace)]
    public class Catalogue
    {
        [XmlElement("Entry")]
        public List<CatalogueEntry> Entries { get; set; } = new List<CatalogueEntry>();

        public static Catalogue Read(string file)
        {
            using var stream = File.OpenRead(file);
            return (Catalogue)new XmlSerializer(typeof(Catalogue)).Deserialize(stream);
        }

        public CatalogueEntry Find(string bimKey) => Entries.FirstOrDefault(e => e.BIMKey == bimKey);
    }

    [XmlType(Namespace = BimServer.DataNamespace)]
    public class CatalogueEntry
    {
        [XmlAttribute]
        public string BIMKey { get; set; }
        public BIMElementDescription ElementDescription { get; set; }
        public BIMElementDetailPricing ElementDetail { get; set; }
        public BIMTaxonomy[] Taxonomies { get; set; }
        public DINSPECFeatureSet FeatureSet { get; set; }

        /// <summary>
        /// The entry's feature set matches one sent when the element type is the same and each of its domain
        /// values is among those sent; numeric values are the object's own measures and are not compared.
        /// </summary>
        public bool Matches(DINSPECFeatureSet sent) =>
            FeatureSet != null && sent != null && FeatureSet.ElementId == sent.ElementId
            && (FeatureSet.FeatureValues ?? []).OfType<DINSPECDomainFeatureValueIdentification>().All(own =>
                (sent.FeatureValues ?? []).OfType<DINSPECDomainFeatureValueIdentification>().Any(v => v.FeatureId == own.FeatureId && v.ValueId == own.ValueId));
    }
}
