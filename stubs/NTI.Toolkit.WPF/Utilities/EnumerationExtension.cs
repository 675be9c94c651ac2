// Stand-in for NTI.Toolkit.WPF.Utilities.EnumerationExtension: the values of an enum type, each with its
// description (its [Display] or [Description] attribute, else its name), for a selection list.
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Windows.Markup;

namespace NTI.Toolkit.WPF.Utilities
{
    public class EnumerationExtension : MarkupExtension
    {
        private readonly Type enumType;

        public EnumerationExtension(Type enumType) { this.enumType = enumType; }

        public IEnumerable<EnumerationMember> GetEnumValues() =>
            Enum.GetValues(enumType).Cast<object>().Select(value => new EnumerationMember
            {
                Value = value,
                Description = enumType.GetField(value.ToString())?.GetCustomAttribute<DisplayAttribute>()?.GetDescription()
                    ?? enumType.GetField(value.ToString())?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString(),
            }).ToList();

        public override object ProvideValue(IServiceProvider serviceProvider) => GetEnumValues();
    }

    public class EnumerationMember
    {
        public object Value { get; set; }
        public string Description { get; set; }
    }
}
