/*
 * Categories of checked elements; only Alignment carries a localized display name.
 */
using System.ComponentModel.DataAnnotations;

namespace RuleCheck.Model
{
    public enum ElementCategory
    {
        [Display(ResourceType = typeof(Properties.Resources), Name = "Alignment")]
        Alignment,
        Profile,
        SubAssembly
    }
}
