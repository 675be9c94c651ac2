/*
 * Feature data of an element type as a tree. A set names the element by Guid, nests the sets of
 * its parts, and lists typed feature values. Each value is either numeric or a reference to a
 * domain value, both keyed by a feature Guid.
 */
namespace ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference
{
    /// <summary>A DIN SPEC 91350 element type with its feature values (and the sets of its parts).</summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class DINSPECFeatureSet
    {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public System.Guid ElementId { get; set; }

        /// <summary>
        /// The same type nests here, so a set can hold any depth of part sets.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute(Order=1)]
        public DINSPECFeatureSet[] FeatureSets { get; set; }

        /// <summary>
        /// Polymorphic entries resolved through the includes on the base type: a decimal value or a
        /// domain value id.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute(Order=2)]
        public DINSPECFeatureValueIdentification[] FeatureValues { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DINSPECNumericFeatureValueIdentification))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DINSPECDomainFeatureValueIdentification))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public abstract class DINSPECFeatureValueIdentification
    {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public System.Guid FeatureId { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class DINSPECNumericFeatureValueIdentification : DINSPECFeatureValueIdentification
    {
        /// <summary>
        /// A measured value kept as a decimal, so it round-trips without binary rounding.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public decimal Value { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class DINSPECDomainFeatureValueIdentification : DINSPECFeatureValueIdentification
    {
        /// <summary>
        /// Refers to one value of the feature's domain by its Guid, not by text.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public System.Guid ValueId { get; set; }
    }
}
