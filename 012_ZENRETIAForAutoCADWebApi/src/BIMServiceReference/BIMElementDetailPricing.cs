namespace ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMElementDetailPricing
    {
        private string quantityUnitField;
        private BIMElementWorkItemPricing[] workItemsField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string QuantityUnit
        {
            get { return quantityUnitField; }
            set { quantityUnitField = value; }
        }

        [System.Xml.Serialization.XmlArrayAttribute(Order=1)]
        public BIMElementWorkItemPricing[] WorkItems
        {
            get { return workItemsField; }
            set { workItemsField = value; }
        }
    }
}
