/*
 * Holds a fixed name and total cost for one cost group, and formats the total as currency with
 * Pricing.CurrencyFormat.
 */
using ZENRETIA.ForAutoCAD.WebApi;

namespace ZENRETIA.ForAutoCAD.UI.ViewModels;

internal class CostGroup
{
    public string Name { get; }

    public decimal Total { get; }

    public string TotalString => Total.ToString("C", Pricing.CurrencyFormat);

    #region Constructor

    public CostGroup(string name, decimal total)
    {
        Name = name;
        Total = total;
    }

    #endregion
}
