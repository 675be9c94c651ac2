/*
 * Holds one group of elements as a single priced line, summing their element prices and quantities
 * once at construction.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
public class AggregatedBIMElements : IBIMElementPricing
{
	public AggregatedBIMElements(IEnumerable<AbstractBIMElement> elements)
	{
		Elements = elements;
		ElementPrice = elements.Sum(e => e.ElementPrice);
		Quantity = elements.Sum(e => e.Quantity);
	}

	public IEnumerable<AbstractBIMElement> Elements { get; }

	public WebApi.Pricing ElementPrice { get; }
	public WebApi.Quantity Quantity { get; }
	public WebApi.BIMInformation Information { get; set; }
	/// <summary>
	/// Reads through Information, so it fails with a null reference until the creator sets it.
	/// </summary>
	public string ShortDescription => Information.ShortDescription;
	public WebApi.Pricing UnitPrice { get; set; }
}
