/*
 * Lists the ways the cost dialog can break cost groups down. The Display descriptions name entries
 * in CostDialogResources, so the labels shown follow the resource culture.
 */
using System.ComponentModel.DataAnnotations;
using ZENRETIA.ForAutoCAD.UI.Resources;

namespace ZENRETIA.ForAutoCAD.UI.Views;

/// <summary>
/// Defines by which component the cost-group is structured.
/// </summary>
public enum GroupDetailsBy
{
    [Display(Description = nameof(CostDialogResources.ComponentGroups),
        ResourceType = typeof(CostDialogResources))]
    ComponentGroups,
    [Display(Description = nameof(CostDialogResources.DIN276),
        ResourceType = typeof(CostDialogResources))]
    DIN276,
    [Display(Description = nameof(CostDialogResources.OmniClass),
        ResourceType = typeof(CostDialogResources))]
    OmniClass,
    /// <summary>
    /// STLB carries no Display attribute, so no description is defined for it here.
    /// </summary>
    STLB,
    [Display(Description = nameof(CostDialogResources.NoDetails),
        ResourceType = typeof(CostDialogResources))]
    None,
}
