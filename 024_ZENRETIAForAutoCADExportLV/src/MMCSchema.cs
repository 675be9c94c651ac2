// The multi-model description of the BIM-LV container (MultiModel.xml): XmlSerializer classes with the
// members the export uses.
using System.Xml.Serialization;
using Namespaces = ZENRETIA.ForAutoCAD.Export.LV.LinkSchema.Namespaces;

namespace ZENRETIA.ForAutoCAD.Export.LV.MMCSchema
{
    [XmlType(Namespace = Namespaces.Container)]
    [XmlRoot("MultiModel", Namespace = Namespaces.Container, IsNullable = false)]
    public partial class MultiModel_Type
    {
        /// <summary>
        /// With XmlArrayItem and no XmlArray, XmlSerializer wraps the items in an element named
        /// after the property, MetaData, and writes each item as a Meta element.
        /// </summary>
        [XmlArrayItem("Meta", IsNullable = false)]
        public Meta_Type[] MetaData { get; set; }

        /// <summary>
        /// This is written as an ApplicationModels element holding one ApplicationModel element per
        /// model.
        /// </summary>
        [XmlArrayItem("ApplicationModel", IsNullable = false)]
        public ApplicationModel_Type[] ApplicationModels { get; set; }

        /// <summary>
        /// LinkModel_Type here is this namespace's class, holding a location and linked model ids,
        /// not the Links.xml root class of the same name.
        /// </summary>
        [XmlArrayItem("LinkModel", IsNullable = false)]
        public LinkModel_Type[] LinkModels { get; set; }

        [XmlAttribute]
        public string mmDomain { get; set; }

        [XmlAttribute]
        public string uuid { get; set; }

        /// <summary>
        /// This is written as the attribute value 2.0.0 through the XmlEnum on Item200, the only
        /// member.
        /// </summary>
        [XmlAttribute]
        public MultiModel_TypeFormatVersion formatVersion { get; set; }
    }

    [XmlType(Namespace = Namespaces.Container)]
    public enum MultiModel_TypeFormatVersion
    {
        [XmlEnum("2.0.0")]
        Item200,
    }

    [XmlType(Namespace = Namespaces.Container)]
    public partial class Meta_Type
    {
        [XmlAttribute]
        public string key { get; set; }

        [XmlAttribute]
        public string value { get; set; }
    }

    [XmlType(Namespace = Namespaces.Container)]
    public partial class ApplicationModel_Type
    {
        /// <summary>
        /// XmlElement adds no wrapper, so each ModelData is a direct child of ApplicationModel,
        /// repeated once per array item.
        /// </summary>
        [XmlElement("ModelData")]
        public ModelData_Type[] ModelData { get; set; }

        [XmlAttribute]
        public string id { get; set; }

        [XmlAttribute]
        public string modelType { get; set; }
    }

    [XmlType(Namespace = Namespaces.Container)]
    public partial class ModelData_Type
    {
        [XmlArrayItem("Meta", IsNullable = false)]
        public Meta_Type[] MetaData { get; set; }

        [XmlElement("DataRessource")]
        public DataRessource_Type[] DataRessource { get; set; }

        [XmlAttribute]
        public string id { get; set; }

        [XmlAttribute]
        public string formatType { get; set; }

        /// <summary>
        /// This is a plain string, unlike the enum on MultiModel, so any version text is written
        /// exactly as given.
        /// </summary>
        [XmlAttribute]
        public string formatVersion { get; set; }
    }

    [XmlType(Namespace = Namespaces.Container)]
    public partial class DataRessource_Type
    {
        [XmlAttribute]
        public string id { get; set; }

        [XmlAttribute]
        public string location { get; set; }
    }

    [XmlType(Namespace = Namespaces.Container)]
    public partial class LinkModel_Type
    {
        /// <summary>
        /// Each linked model id becomes its own LinkedModel child element, and a null array writes
        /// none.
        /// </summary>
        [XmlElement("LinkedModel")]
        public string[] LinkedModel { get; set; }

        [XmlAttribute]
        public string location { get; set; }
    }
}
