/*
 * Turns a CollectionViewGroup into a Wrapper around the MappedType of the group's first
 * PropertyMappingViewModel; other values pass through unchanged. ProvideValue returns the instance
 * itself, so it can be written inline in XAML. ConvertBack throws, so no binding may write back
 * through it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;
using ZENRETIA.ForAutoCAD.Mappings.UI.ViewModels;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.Converters;

public class PropertyMappingGroupConverter : MarkupExtension, IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is CollectionViewGroup group)
        {
            var pmvm = group.Items.OfType<PropertyMappingViewModel>().FirstOrDefault();

            return new Wrapper<Type>(pmvm.MappedType);
        }

        return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }
}
