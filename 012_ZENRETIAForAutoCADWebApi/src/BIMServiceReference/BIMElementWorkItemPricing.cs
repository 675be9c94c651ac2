namespace ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMElementWorkItemPricing : BIMElementWorkItemBase
    {
        private decimal timeValueField;
        private BIMPricePart[] pricePartsField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public decimal TimeValue
        {
            get { return timeValueField; }
            set { timeValueField = value; }
        }

        [System.Xml.Serialization.XmlArrayAttribute(Order=1)]
        public BIMPricePart[] PriceParts
        {
            get { return pricePartsField; }
            set { pricePartsField = value; }
        }
    }
}
