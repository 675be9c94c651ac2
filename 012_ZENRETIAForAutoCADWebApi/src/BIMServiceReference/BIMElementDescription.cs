namespace ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMElementDescription
    {
        private string captionField;
        private string shortTextField;
        private BIMFeatureValueDescription[] featureValuesField;
        private BIMElementDescription[] elementDescriptionsField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Caption
        {
            get { return captionField; }
            set { captionField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string ShortText
        {
            get { return shortTextField; }
            set { shortTextField = value; }
        }

        [System.Xml.Serialization.XmlArrayAttribute(Order=2)]
        public BIMFeatureValueDescription[] FeatureValues
        {
            get { return featureValuesField; }
            set { featureValuesField = value; }
        }

        [System.Xml.Serialization.XmlArrayAttribute(Order=3)]
        public BIMElementDescription[] ElementDescriptions
        {
            get { return elementDescriptionsField; }
            set { elementDescriptionsField = value; }
        }
    }
}
