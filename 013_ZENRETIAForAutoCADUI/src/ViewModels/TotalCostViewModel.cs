/*
 * Adds up the costs of a fixed set of BIM elements in four categories: wages, materials, equipment
 * and others. It also gives their grand total and the total work time. Every property enumerates
 * BimElements again each time it is read, so the values follow the collection's current contents.
 * The GridLength properties turn each sum into a star width, so grid columns can show the
 * categories in proportion to each other.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using ZENRETIA.ForAutoCAD.WebApi;

namespace ZENRETIA.ForAutoCAD.UI.ViewModels;

public class TotalCostViewModel
{
    public IEnumerable<BIMElement> BimElements { get; }

    private static NumberFormatInfo TimeFormat { get; }

    public decimal Wages => BimElements.Sum(e => e.ElementPrice.Wage);
    /// <summary>
    /// For example, wages of 300 and materials of 100 give 300* and 100*, so the wages column takes
    /// three times the width of the materials column.
    /// </summary>
    public GridLength WagesPercentage => new((double) Wages, GridUnitType.Star);

    public string WagesString => Wages.ToString("C", Pricing.CurrencyFormat);

    public decimal Materials => BimElements.Sum(e => e.ElementPrice.Material);

    public GridLength MaterialsPercentage => new((double) Materials, GridUnitType.Star);

    public string MaterialsString => Materials.ToString("C", Pricing.CurrencyFormat);

    public decimal Equipments => BimElements.Sum(e => e.ElementPrice.Equipment);
    public GridLength EquipmentsPercentage => new((double) Equipments, GridUnitType.Star);

    public string EquipmentsString => Equipments.ToString("C", Pricing.CurrencyFormat);

    public decimal Others => BimElements.Sum(e => e.ElementPrice.Other);
    public GridLength OthersPercentage => new((double) Others, GridUnitType.Star);

    public string OthersString => Others.ToString("C", Pricing.CurrencyFormat);

    /// <summary>
    /// Each of the four parts goes through the elements again, so Sum enumerates BimElements four
    /// times.
    /// </summary>
    public decimal Sum => Wages + Materials + Equipments + Others;

    public string SumString => Sum.ToString("C", Pricing.CurrencyFormat);

    /// <summary>
    /// Adds the ElementTime of every work item of every element, which is a nested sum.
    /// </summary>
    public decimal Time => BimElements.Sum(e => e.WorkItems.Sum(item => item.ElementTime));

    /// <summary>
    /// Formats the time as hours, for example "8.00 h", using the format built in the static
    /// constructor.
    /// </summary>
    public string TimeString => Time.ToString("C", TimeFormat);

    #region Constructor

    static TotalCostViewModel()
    {
        TimeFormat = (NumberFormatInfo) CultureInfo.CurrentUICulture.NumberFormat.Clone();
        TimeFormat.CurrencySymbol = "h";
        TimeFormat.CurrencyPositivePattern = 3;
    }

    public TotalCostViewModel(IEnumerable<BIMElement> bimElements)
    {
        BimElements = bimElements;
    }

    #endregion
}
