// Stand-in for NTI.Toolkit.WPF.Converters.EnumVisibilityConverter: visible where the enum value is the one
// named by the parameter (collapsed otherwise); Reverse turns it round.
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace NTI.Toolkit.WPF.Converters
{
    public class EnumVisibilityConverter : IValueConverter
    {
        public bool Reverse { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.Equals(value?.ToString(), parameter?.ToString(), StringComparison.Ordinal) != Reverse ? Visibility.Visible : Visibility.Collapsed;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
