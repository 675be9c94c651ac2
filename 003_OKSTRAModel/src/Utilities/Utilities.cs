/*
 * Two small extension helpers: one reads the text of an enum value's DescriptionAttribute, and the
 * other adds two WPF Thickness values side by side.
 */
using System.Linq;
using System.Windows;

namespace OKSTRA.Model.Utilities
{
    public static class EnumExtensionMethods
    {
        /// <summary>
        /// Looks up the field named by the value's ToString and returns its first
        /// DescriptionAttribute text, otherwise the plain name. A combined flags value such as "A,
        /// B" or an undefined number finds no field, so its ToString is returned.
        /// </summary>
        public static string GetDescription(this System.Enum GenericEnum)
        {
            System.Reflection.MemberInfo[] memberInfo = GenericEnum.GetType().GetMember(GenericEnum.ToString());

            if ((memberInfo != null && memberInfo.Length > 0))
            {
                var _Attribs = memberInfo[0].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);

                //Return the first if there was a match.
                if ((_Attribs != null && _Attribs.Count() > 0))
                {
                    return ((System.ComponentModel.DescriptionAttribute)_Attribs.ElementAt(0)).Description;
                }
            }
            return GenericEnum.ToString();
        }
    }

    internal static class Utilities
    {
        /// <summary>
        /// Adds each side separately, so (1,2,3,4) plus (1,1,1,1) gives (2,3,4,5).
        /// </summary>
        public static Thickness Add(this Thickness first, Thickness second)
        {
            return new Thickness(first.Left + second.Left, first.Top + second.Top,
                                    first.Right + second.Right, first.Bottom + second.Bottom);
        }
    }
}
