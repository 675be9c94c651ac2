/*
 * Pulls an item's short and long description texts, each trying the full-text path first, then the
 * outline path, and falling back to an empty string.
 */
using GaebToolBox330;

namespace Gaeb.Toolbox;

public static class ItemExtensions
{
    public static string GetOutlineTxt(this GX_Item item)
    {
        // Any exception, such as a null link in the chain, moves to the next path.
        try
        {
            return item.Description.CompleteText.OutlineText.OutlTxt.gText;
        }
        catch
        {
            try
            {
                return item.Description.OutlineText.OutlTxt.gText;
            }
            catch
            {
                return "";
            }
        }
    }

    public static string GetDetailTxt(this GX_Item item)
    {
        try
        {
            return item.Description.CompleteText.DetailTxt.gText;
        }
        catch
        {
            try
            {
                return item.Description.OutlineText.OutlTxt.gText;
            }
            catch
            {
                return "";
            }
        }
    }
}
