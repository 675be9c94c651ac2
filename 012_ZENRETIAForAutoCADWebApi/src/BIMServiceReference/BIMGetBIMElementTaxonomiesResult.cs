namespace ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMGetBIMElementTaxonomiesResult
    {
        private BIMAPIMessage[] messagesField;
        private BIMTaxonomy[] taxonomiesField;

        [System.Xml.Serialization.XmlArrayAttribute(Order=0)]
        public BIMAPIMessage[] Messages
        {
            get { return messagesField; }
            set { messagesField = value; }
        }

        [System.Xml.Serialization.XmlArrayAttribute(Order=1)]
        public BIMTaxonomy[] Taxonomies
        {
            get { return taxonomiesField; }
            set { taxonomiesField = value; }
        }
    }
}
