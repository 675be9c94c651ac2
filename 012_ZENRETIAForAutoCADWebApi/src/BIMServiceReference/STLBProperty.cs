/*
 * Property types of a catalogue group for XML exchange. The abstract base carries an integer id
 * and index, and the three registered subclasses add a domain value id, a decimal number, or a
 * typed free text. That text is made of spans, and the serializer picks the subclass from
 * xsi:type.
 */
namespace ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference
{
    /// <summary>A property of an STLB-Bau group: its characteristic id and index.</summary>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(STLBDomainProperty))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(STLBNumericProperty))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(STLBComplementProperty))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public abstract class STLBProperty
    {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int Id { get; set; }

        /// <summary>
        /// Idx sits next to Id, so the same characteristic can occur more than once with different
        /// indices.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int Idx { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class STLBDomainProperty : STLBProperty
    {
        /// <summary>
        /// An integer reference into the property's value list.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int ValueId { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class STLBNumericProperty : STLBProperty
    {
        /// <summary>
        /// Decimal, like the other numeric values of the service.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public decimal NumericValue { get; set; }
    }

    /// <summary>A free-text complement: its text as spans.</summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class STLBComplementProperty : STLBProperty
    {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public STLBComplementPropertyType Type { get; set; }

        /// <summary>
        /// Each Span element is read as an STLBSpan. The array is typed object, so readers must
        /// cast each item, and the spans form the text in array order.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Span", typeof(STLBSpan))]
        public object[] EditableText { get; set; }
    }

    /// <summary>
    /// The plain text of one span.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class STLBSpan
    {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Text { get; set; }
    }
}
