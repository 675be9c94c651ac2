/*
 * Merges elements that share a short description and unit-price sum into AggregatedBIMElements,
 * serving as its own comparer for GroupBy. Each group copies Information and UnitPrice from its
 * first element, the GroupBy key.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;

public class BIMElementAggregator : IEqualityComparer<AbstractBIMElement>
{
	public static IEnumerable<AggregatedBIMElements> Aggregate(IEnumerable<AbstractBIMElement> elements)
	{
		return elements.GroupBy(element => element, new BIMElementAggregator())
				.Select(g => new AggregatedBIMElements(g)
				{
					Information = g.Key.Information,
					UnitPrice = g.Key.UnitPrice
				});
	}

	public bool Equals(AbstractBIMElement x, AbstractBIMElement y)
	{
		return x.Information.ShortDescription == y.Information.ShortDescription
			&& x.UnitPrice.Sum == y.UnitPrice.Sum;
	}

	/// <summary>
	/// Adds the two hash codes, so elements that are equal under Equals also hash alike.
	/// </summary>
	public int GetHashCode(AbstractBIMElement obj)
	{
		return obj.Information.ShortDescription.GetHashCode()
			+ obj.UnitPrice.Sum.GetHashCode();
	}
}
