/*
 * XML data types of the BIM service. The abstract message is registered with its three derived
 * kinds, so the serializer can write and read them through the base type. A session is identified
 * by a Guid.
 */
namespace ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference
{
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BIMAPIError))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BIMAPIInformation))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BIMAPIWarning))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public abstract class BIMAPIMessage
    {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Message { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMSession
    {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public System.Guid Id { get; set; }
    }
}
