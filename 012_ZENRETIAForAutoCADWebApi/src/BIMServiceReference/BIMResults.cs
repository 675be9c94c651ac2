/*
 * Result types of the service's operations. Each one derives from a base that carries the
 * service's messages. Some add a single payload, such as a session, a BIM key, a feature set or,
 * for the PresetGui family through a shared base, a GUI address. The rest add nothing.
 */
namespace ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference
{
    /// <summary>The messages that every result of the service carries.</summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public abstract class BIMResultBase
    {
        /// <summary>
        /// An array of the abstract message type. Each entry is read as error, information or
        /// warning according to its xsi:type, through the includes on BIMAPIMessage.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute(Order=0)]
        public BIMAPIMessage[] Messages { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMBeginSessionResult : BIMResultBase
    {
        /// <summary>
        /// Order numbers count within the declaring class, and the inherited Messages array is
        /// written before this element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public BIMSession Session { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMGetCurrentBIMKeyResult : BIMResultBase
    {
        /// <summary>
        /// Holds the key string itself, while any problems arrive in Messages.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string BIMKey { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMSetDINSPECFeaturesResult : BIMResultBase
    {
        /// <summary>
        /// Holds the key that the feature values were stored under.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string BIMKey { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMGetDINSPECFeaturesResult : BIMResultBase
    {
        /// <summary>
        /// The root set, which may hold nested sets.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public DINSPECFeatureSet FeatureSet { get; set; }
    }

    /// <summary>The result of every PresetGui operation: the address of the web GUI so preset.</summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public abstract class BIMPresetGuiResultBase : BIMResultBase
    {
        /// <summary>
        /// Each subclass below shares this address field and differs only by its XML type name,
        /// which matches the operation it answers.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string GuiUrl { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMPresetGuiHomeResult : BIMPresetGuiResultBase { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMPresetGuiBIMKeyResult : BIMPresetGuiResultBase { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMPresetGuiSearchResult : BIMPresetGuiResultBase { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMPresetGuiLOIHomeResult : BIMPresetGuiResultBase { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMPresetGuiTaxonomyResult : BIMPresetGuiResultBase { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMPresetGuiShopResult : BIMPresetGuiResultBase { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMPresetGuiLOIKeyResult : BIMPresetGuiResultBase { }

    // The results below carry only their messages here: nothing in the parts reads more of them.
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMEndSessionResult : BIMResultBase { }

    /// <summary>
    /// The serializer skips reply elements that have no property here, so a fuller reply still
    /// deserializes and keeps only its messages.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMInitializeGuiResult : BIMResultBase { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMGetRegionsResult : BIMResultBase { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMGetCurrentRegionResult : BIMResultBase { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMSetCurrentRegionResult : BIMResultBase { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMGetCurrentLOIKeyResult : BIMResultBase { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMGetLOIDetailsResult : BIMResultBase { }
}
