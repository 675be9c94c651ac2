namespace ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMIsBIMKeyUpdateAvailableResult
    {
        private bool isUpdateAvailableField;
        private BIMAPIMessage[] messagesField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool IsUpdateAvailable
        {
            get { return isUpdateAvailableField; }
            set { isUpdateAvailableField = value; }
        }

        [System.Xml.Serialization.XmlArrayAttribute(Order=1)]
        public BIMAPIMessage[] Messages
        {
            get { return messagesField; }
            set { messagesField = value; }
        }
    }
}
