/*
 * Provides an observable list of BIM elements, starting empty, and a private hour format that is
 * built once from the UI culture.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using ZENRETIA.ForAutoCAD.WebApi;

namespace ZENRETIA.ForAutoCAD.UI.ViewModels;

public class CostViewModel
{
    public ObservableCollection<BIMElement> BimElements { get; }

    private static NumberFormatInfo TimeFormat { get; }

    #region Constructor

    static CostViewModel()
    {
        TimeFormat = (NumberFormatInfo) CultureInfo.CurrentUICulture.NumberFormat.Clone();
        TimeFormat.CurrencySymbol = "h";
        // Pattern 3 puts the symbol after the number with a space, so the "C" format turns 12.5
        // into "12.50 h" under an English culture.
        TimeFormat.CurrencyPositivePattern = 3;
    }

    public CostViewModel()
    {
        BimElements = new ObservableCollection<BIMElement>();
    }

    #endregion
}
