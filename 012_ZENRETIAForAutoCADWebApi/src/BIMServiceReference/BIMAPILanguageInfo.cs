namespace ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMAPILanguageInfo
    {
        private string languageCodeField;
        private string nameField;
        private string nativeNameField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string LanguageCode
        {
            get { return languageCodeField; }
            set { languageCodeField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Name
        {
            get { return nameField; }
            set { nameField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string NativeName
        {
            get { return nativeNameField; }
            set { nativeNameField = value; }
        }
    }
}
