namespace ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMGetBIMElementDescriptionResult
    {
        private BIMAPIMessage[] messagesField;
        private BIMElementDescription elementDescriptionField;

        [System.Xml.Serialization.XmlArrayAttribute(Order=0)]
        public BIMAPIMessage[] Messages
        {
            get { return messagesField; }
            set { messagesField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public BIMElementDescription ElementDescription
        {
            get { return elementDescriptionField; }
            set { elementDescriptionField = value; }
        }
    }
}
