// Stand-in for NTI.Toolkit.WPF.Converters.InverseBooleanConverter: true to false and back.
using System.Globalization;
using System.Windows.Data;

namespace NTI.Toolkit.WPF.Converters
{
    public class InverseBooleanConverter : IValueConverter
    {
        public static InverseBooleanConverter Instance { get; } = new InverseBooleanConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }
}
