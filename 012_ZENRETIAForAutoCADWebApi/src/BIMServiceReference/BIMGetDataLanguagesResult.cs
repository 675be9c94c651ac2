namespace ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMGetDataLanguagesResult
    {
        private BIMAPIMessage[] messagesField;
        private BIMAPILanguageInfo[] languageInfosField;

        [System.Xml.Serialization.XmlArrayAttribute(Order=0)]
        public BIMAPIMessage[] Messages
        {
            get { return messagesField; }
            set { messagesField = value; }
        }

        [System.Xml.Serialization.XmlArrayAttribute(Order=1)]
        public BIMAPILanguageInfo[] LanguageInfos
        {
            get { return languageInfosField; }
            set { languageInfosField = value; }
        }
    }
}
