namespace ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BIMElementWorkItemPricing))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public abstract class BIMElementWorkItemBase
    {
        private BIMTaxonomy[] taxonomiesField;
        private STLBGroup groupField;
        private string captionShortField;
        private decimal quantityField;
        private string quantityUnitField;

        [System.Xml.Serialization.XmlArrayAttribute(Order=0)]
        public BIMTaxonomy[] Taxonomies
        {
            get { return taxonomiesField; }
            set { taxonomiesField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public STLBGroup Group
        {
            get { return groupField; }
            set { groupField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string CaptionShort
        {
            get { return captionShortField; }
            set { captionShortField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public decimal Quantity
        {
            get { return quantityField; }
            set { quantityField = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string QuantityUnit
        {
            get { return quantityUnitField; }
            set { quantityUnitField = value; }
        }
    }
}
