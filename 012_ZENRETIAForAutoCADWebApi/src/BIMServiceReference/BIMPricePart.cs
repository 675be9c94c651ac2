/*
 * Price components of the service. The base type holds the decimal amount, and the four subclasses
 * add no members: they differ only by XML type, which tells wage, material, equipment and other
 * apart.
 */
namespace ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference
{
    /// <summary>
    /// Every subclass must be listed here. Otherwise the serializer rejects it wherever a
    /// BIMPricePart is expected, and the xsi:type attribute carries the concrete kind.
    /// </summary>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BIMPricePartWage))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BIMPricePartMaterial))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BIMPricePartEquipment))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BIMPricePartOther))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public abstract class BIMPricePart
    {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public decimal Value { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMPricePartWage : BIMPricePart { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMPricePartMaterial : BIMPricePart { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMPricePartEquipment : BIMPricePart { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMPricePartOther : BIMPricePart { }
}
