// The link model of the BIM-LV container (Links.xml): XmlSerializer classes with the members the export uses.
using System.Xml.Serialization;

namespace ZENRETIA.ForAutoCAD.Export.LV.LinkSchema
{
    [XmlType(Namespace = Namespaces.Container)]
    [XmlRoot("LinkModel", Namespace = Namespaces.Container, IsNullable = false)]
    public partial class LinkModel_Type
    {
        [XmlElement("Link")]
        public Link_Type[] Link { get; set; }

        [XmlAttribute]
        public LinkModel_TypeFormatVersion formatVersion { get; set; }
    }

    [XmlType(Namespace = Namespaces.Container)]
    public enum LinkModel_TypeFormatVersion
    {
        [XmlEnum("2.0.0")]
        Item200,
    }

    [XmlType(Namespace = Namespaces.Container)]
    public partial class Link_Type
    {
        [XmlElement("Relatum")]
        public Relatum_Type[] Relatum { get; set; }
    }

    [XmlType(Namespace = Namespaces.Container)]
    public partial class Relatum_Type
    {
        /// <summary>The element's id in its model.</summary>
        [XmlAttribute]
        public string id { get; set; }

        /// <summary>The model's id in the container (M1, M2).</summary>
        [XmlAttribute]
        public string m { get; set; }
    }

    internal static class Namespaces
    {
        public const string Container = "http://www.DINSPEC91350.de/BIM-LV-Container";
    }
}
