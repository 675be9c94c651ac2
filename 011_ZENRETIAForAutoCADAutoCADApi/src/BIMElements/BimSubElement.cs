/*
 * Holds one corridor code's BIM key and the information the service returns for it. It carries no
 * quantity and an empty unit price, so its element price is Quantity.Null's value times a price
 * with no parts.
 */
using ZENRETIA.ForAutoCAD.WebApi;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;

namespace ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements
{
    public class BimSubElement : AbstractBIMElement
    {
        public override Pricing ElementPrice => Quantity.Value * UnitPrice;

        public override Quantity Quantity { get; } = Quantity.Null;

        public override Pricing UnitPrice { get; } = new(Enumerable.Empty<BIMPricePart>());

        public BimSubElement(ZENRETIAService zenretiaService, string name, string bimKey, BIMInformation information)
          : base(zenretiaService)
        {
            Name = name;
            BIMKey = bimKey;

            Information = information;
        }

        /// <summary>
        /// Fetches information for the key before constructing.
        /// </summary>
        public static async Task<BimSubElement> CreateAsync(ZENRETIAService zenretiaService, string name, string bimKey)
        {
            var info = await BIMInformation.CreateAsync(zenretiaService, bimKey);
            return new BimSubElement(zenretiaService, name, bimKey, info);
        }
    }
}
