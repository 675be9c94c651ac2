// Stand-in for NTI.Toolkit.WPF.Converters.NullVisibilityConverter: a value is visible, null is hidden
// (collapsed where Collapse is set).
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace NTI.Toolkit.WPF.Converters
{
    public class NullVisibilityConverter : IValueConverter
    {
        public bool Collapse { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value != null ? Visibility.Visible : Collapse ? Visibility.Collapsed : Visibility.Hidden;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
