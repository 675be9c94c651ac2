/*
 * Read-only pricing view of an element: total and unit price, quantity, short description.
 */
using ZENRETIA.ForAutoCAD.WebApi;

namespace ZENRETIA.ForAutoCAD.AutoCADApi
{
    public interface IBIMElementPricing
    {
        Pricing ElementPrice { get; }

        Quantity Quantity { get; }

        string ShortDescription { get; }

        Pricing UnitPrice { get; }
    }
}
