namespace ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMFeatureValueDescription
    {
        private string featureCaptionField;
        private string valueCaptionField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string FeatureCaption
        {
            get { return featureCaptionField; }
            set { featureCaptionField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string ValueCaption
        {
            get { return valueCaptionField; }
            set { valueCaptionField = value; }
        }
    }
}
