/*
 * Represents one priced work item for a BIM element: a DIN 276 code, the pricing record it came
 * from, and a quantity. Price and time are computed on each read from the quantity and the
 * pricing. The scalar operator produces scaled copies, for example when totals are multiplied out.
 */
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;
using ZENRETIA.ForAutoCAD.WebApi;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;

namespace ZENRETIA.ForAutoCAD.AutoCADApi
{
	public class BIMElementWorkItem : IBIMElementPricing
    {
        public BIMElement BIMElement { get; }
        public string DIN276 { get; }
        public string ShortDescription => Pricing.CaptionShort;
        public string WorkCategory => new Taxonomy(Pricing.Taxonomies).WorkCategory;
        public Pricing ElementPrice => Quantity.Value * UnitPrice;
        public decimal ElementTime => Quantity.Value * Pricing.TimeValue;
        public WorkGroup Group { get; internal set; }
        public BIMElementWorkItemPricing Pricing { get; }
        public Quantity Quantity { get; }
        public Pricing UnitPrice => new Pricing(Pricing.PriceParts);

        /// <summary>
        /// Leaves BIMElement null; only the public constructor sets it.
        /// </summary>
        internal BIMElementWorkItem(string din276, BIMElementWorkItemPricing pricing, Quantity quantity)
        {
            DIN276 = din276;
            Pricing = pricing;
            Quantity = quantity;
        }

        public BIMElementWorkItem(BIMElement bimElement, BIMElementWorkItemPricing pricing, Quantity quantity)
            : this(bimElement.Information.Taxonomy.DIN276, pricing, quantity)
        {
            BIMElement = bimElement;
        }

        /// <summary>
        /// Returns a new item rather than mutating: the quantity is scaled and Group is carried
        /// over. For example, 2 × an item of quantity 3.5 gives an item of quantity 7 with the same
        /// pricing.
        /// </summary>
        public static BIMElementWorkItem operator *(decimal scalar, BIMElementWorkItem bimElementWorkItem)
        {
            return new BIMElementWorkItem(bimElementWorkItem.BIMElement, bimElementWorkItem.Pricing, scalar * bimElementWorkItem.Quantity)
            {
                Group = bimElementWorkItem.Group
            };
        }

        public override string ToString()
        {
            return $"{ShortDescription} ({ElementPrice})";
        }
    }
}
