/*
 * Converts between a QuantityMappingFile and a view model built from its TypeMappings. Any other
 * input yields null in either direction.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using ZENRETIA.ForAutoCAD.Mappings.Quantity;
using ZENRETIA.ForAutoCAD.Mappings.UI.ViewModels;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.Converters;

public class QuantityMappingFileConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is QuantityMappingFile mf)
        {
            return new QuantityMappingDialogViewModel(mf.TypeMappings);
        }

        return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {

        if (value is QuantityMappingDialogViewModel vm)
        {
            // A new file is built with each entry turned back by ToTypeMapping and ordered by the
            // mapped type's full name, so the saved order follows names, not edit order.
            return new QuantityMappingFile(vm.MappedTypes
                .OrderBy(tmvm => tmvm.MappedType.FullName)
                .Select(tmvm => tmvm.ToTypeMapping()));
        }

        return null;
    }
}
