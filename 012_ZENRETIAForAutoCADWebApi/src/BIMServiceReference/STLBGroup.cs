namespace ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class STLBGroup
    {
        private int groupIdField;
        private string catalogNameField;
        private STLBProperty[] propertiesField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int GroupId
        {
            get { return groupIdField; }
            set { groupIdField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string CatalogName
        {
            get { return catalogNameField; }
            set { catalogNameField = value; }
        }

        [System.Xml.Serialization.XmlArrayAttribute(Order=2)]
        public STLBProperty[] Properties
        {
            get { return propertiesField; }
            set { propertiesField = value; }
        }
    }
}
