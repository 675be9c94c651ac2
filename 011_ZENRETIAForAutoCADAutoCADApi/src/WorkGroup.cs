/*
 * Bundles work items under one work category. It can merge items sharing a DIN276 code, short
 * description and unit-price sum into single items with summed quantities.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZENRETIA.ForAutoCAD.AutoCADApi;

public class WorkGroup
{
	public string WorkCategory { get; }
	public IEnumerable<BIMElementWorkItem> WorkItems { get; }

	/// <summary>
	/// Rebuilt on every read; each merged item takes its code and pricing from its group's first
	/// item.
	/// </summary>
	public IEnumerable<BIMElementWorkItem> WorkItemsAggregated => WorkItems
			.GroupBy(x => x, new AggregateWorkItems())
			.Select(g => new BIMElementWorkItem(g.Key.BIMElement.Information.Taxonomy.DIN276, 
					g.Key.Pricing,
					g.Sum(item => item.Quantity))
			{
				Group = this
			});

	public WorkGroup(string workCategory, IEnumerable<BIMElementWorkItem> workItems)
	{
		WorkCategory = workCategory;
		// Select is lazy, so Group is set on each item only when WorkItems is enumerated, and
		// again on every enumeration, including the Count in ToString.
		WorkItems = workItems.Select(workItem =>
			{
				workItem.Group = this;
				return workItem;
			});
	}

	public override string ToString()
	{
		return $"{WorkCategory} ({WorkItems.Count()} work items)";
	}

	private class AggregateWorkItems : IEqualityComparer<BIMElementWorkItem>
	{
		public bool Equals(BIMElementWorkItem x, BIMElementWorkItem y)
		{
			return x.BIMElement.Information.Taxonomy.DIN276 == y.BIMElement.Information.Taxonomy.DIN276
					&& x.ShortDescription == y.ShortDescription
					&& x.UnitPrice.Sum == y.UnitPrice.Sum;
		}

		public int GetHashCode(BIMElementWorkItem obj) =>
		obj.BIMElement.Information.Taxonomy.DIN276.GetHashCode()
		+ obj.ShortDescription.GetHashCode()
		+ obj.UnitPrice.Sum.GetHashCode();
	}
}
