namespace ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMTaxonomy
    {
        private string typeField;
        private string valueField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Type
        {
            get { return typeField; }
            set { typeField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Value
        {
            get { return valueField; }
            set { valueField = value; }
        }
    }
}
