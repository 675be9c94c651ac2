/*
 * Extension helpers that filter a body's child nodes by type into category or item sequences.
 */
using System.Collections.Generic;
using System.Linq;
using GaebToolBox330;

namespace Gaeb.Toolbox;

public static class BoQBodyExtensions
{
    public static IEnumerable<GX_BoQCtgy> GetCategories(this GX_BoQBody body)
        => body.gNodes.OfType<GX_BoQCtgy>();

    public static IEnumerable<GX_Item> GetItems(this GX_BoQBody body)
    {
        // A missing item list gives an empty sequence, not null.
        if (body.Itemlist != null)
        {
            return body.Itemlist.gNodes.OfType<GX_Item>();
        }
        return Enumerable.Empty<GX_Item>();
    }
}
