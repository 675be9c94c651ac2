/*
 * WPF value converters that turn bound objects into display values. CostGroupConverter turns a
 * grouped collection view entry into a CostGroup that holds the group's name and its summed
 * element prices. The taxonomy converters each take a classification key from a different input
 * type and look up its title in one classification system, through the ClassificationSystemService
 * held by their shared base class. Any value that is not of the expected input type passes through
 * unchanged.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using ZENRETIA.ForAutoCAD.AutoCADApi;
using ZENRETIA.ForAutoCAD.UI.ViewModels;
using ZENRETIA.ForAutoCAD.UI.Resources;
using ZENRETIA.ForAutoCAD.WebApi;
using Fdata.Dbd.Classification;
using static ZENRETIA.ForAutoCAD.AutoCADApi.Extensions;

namespace ZENRETIA.ForAutoCAD.UI.Converters;

public class CostGroupConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A null group name falls back to the localized "Others" label. Items that are not
        // IBIMElementPricing are skipped, and an empty group sums to 0. For example, two elements
        // priced 100 and 250 give a CostGroup total of 350.
        if (value is CollectionViewGroup viewGroup)
        {
            return new CostGroup(
                viewGroup.Name?.ToString() ?? CostDialogResources.Others,
                viewGroup.Items.OfType<IBIMElementPricing>().Sum(e => e.ElementPrice.Sum)
            );
        }

        // Values that are not groups, such as single items, are returned as they are so the
        // binding still shows something.
        return value;
    }


    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

public abstract class TaxonomyConverter : IValueConverter
{
    /// <summary>
    /// Held privately and reached by subclasses only through GetTitle, so every taxonomy converter
    /// resolves titles the same way.
    /// </summary>
    private readonly ClassificationSystemService _classificationSystemService;
    
    public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

    public TaxonomyConverter(ClassificationSystemService classificationSystemService)
    {
        _classificationSystemService = classificationSystemService;
    }
    
    /// <summary>
    /// Converting back returns the displayed value unchanged and does not map a title back to a
    /// key.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value;

    /// <summary>
    /// Subclasses pass the raw key together with the classification system it belongs to; the
    /// service turns that pair into a title.
    /// </summary>
    public string GetTitle(string key, ClassificationSystem classificationSystem) => 
        _classificationSystemService.GetTitle(key, classificationSystem);
}

public class DIN276Converter : TaxonomyConverter
{
    public DIN276Converter(ClassificationSystemService classificationSystemService)
        : base(classificationSystemService)
    {
    }
    
    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is BIMInformation bimInformation)
        {
            // Reads the DIN276 code from the element's taxonomy.
            return GetTitle(bimInformation.Taxonomy.DIN276, ClassificationSystem.DIN276);
        }

        return value;
    }
}

public class OmniClassConverter : TaxonomyConverter
{
    public OmniClassConverter(ClassificationSystemService classificationSystemService)
        : base(classificationSystemService)
    {
    }
    
    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is BIMInformation bimInformation)
        {
            // The OmniClass key is resolved against the OmniClass15 system.
            return GetTitle(bimInformation.Taxonomy.OmniClass, ClassificationSystem.OmniClass15);
        }

        return value;
    }
}

public class UniClassConverter : TaxonomyConverter
{
    public UniClassConverter(ClassificationSystemService classificationSystemService)
        : base(classificationSystemService)
    {
    }
    
    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Unlike the DIN276 and OmniClass converters, this one expects the Taxonomy object itself
        // rather than a BIMInformation.
        if (value is Taxonomy taxonomy)
        {
            return GetTitle(taxonomy.UniClass, ClassificationSystem.UniClass);
        }

        return value;
    }
}

public class StlbConverter : TaxonomyConverter
{
    public StlbConverter(ClassificationSystemService classificationSystemService)
        : base(classificationSystemService)
    {
    }
    
    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is WorkGroup workGroup)
        {
            // The work group's WorkCategory is the STLB key.
            return GetTitle(workGroup.WorkCategory, ClassificationSystem.STLB);
        }

        return value;
    }
}
