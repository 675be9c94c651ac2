/*
 * Wraps a set of price parts and totals them by type (wage, material, equipment, other) into a
 * grand sum formatted with a euro symbol. The + and * operators build new Pricing objects from
 * lazily composed sequences, so nothing is summed until a total is read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;

namespace ZENRETIA.ForAutoCAD.WebApi
{
    public class Pricing
    {
        public static NumberFormatInfo CurrencyFormat { get; }

        static Pricing()
        {
            // The culture's NumberFormat may be read-only, so it is cloned before CurrencySymbol
            // and the pattern are changed.
            CurrencyFormat = (NumberFormatInfo)CultureInfo.CurrentUICulture.NumberFormat.Clone();
            CurrencyFormat.CurrencySymbol = "€";
            // n €
            CurrencyFormat.CurrencyPositivePattern = 3;
        }

        /// <summary>
        /// Every total re-enumerates this sequence, so a deferred query passed in is re-run on each
        /// read.
        /// </summary>
        private readonly IEnumerable<BIMPricePart> _priceParts;
        public decimal Equipment => SumUp<BIMPricePartEquipment>();
        public decimal Material => SumUp<BIMPricePartMaterial>();
        public decimal Other => SumUp<BIMPricePartOther>();

        public decimal Sum => Wage + Material + Equipment + Other;
        public decimal Wage => SumUp<BIMPricePartWage>();

        public Pricing(IEnumerable<BIMPricePart> priceParts)
        {
            _priceParts = priceParts;
        }

        /// <summary>
        /// Union drops parts that the default comparer sees as equal, so the same part object found
        /// in both operands counts only once.
        /// </summary>
        public static Pricing operator +(Pricing left, Pricing right) => new Pricing(left._priceParts.Union(right._priceParts));

        /// <summary>
        /// Select is deferred: Times runs again, making new parts, each time a total is read.
        /// Example: 2 * (Wage 10 + Material 5) gives Sum 30.
        /// </summary>
        public static Pricing operator *(decimal scalar, Pricing pricing) => new Pricing(pricing._priceParts.Select(pricePart => Times(pricePart, scalar)));

        private static BIMPricePart Times(BIMPricePart pricePart, decimal scalar)
        {
            switch (pricePart) {
                case BIMPricePartWage wage:
                    return new BIMPricePartWage {Value = pricePart.Value * scalar};
                case BIMPricePartMaterial material:
                    return new BIMPricePartMaterial {Value = pricePart.Value * scalar};
                case BIMPricePartEquipment equipment:
                    return new BIMPricePartEquipment {Value = pricePart.Value * scalar};
                case BIMPricePartOther other:
                    return new BIMPricePartOther {Value = pricePart.Value * scalar};
                default:
                    // Because scaling is deferred, this throws when a total is read, not when * is
                    // applied.
                    throw new ArgumentOutOfRangeException(nameof(pricePart), pricePart.GetType(), "Unknown BIMPricePart-Type.");
            }
        }

        /// <summary>
        /// OfType filters on the runtime type, so each part counts only toward the group of its own
        /// subclass.
        /// </summary>
        private decimal SumUp<TPricePart>() where TPricePart: BIMPricePart
            => _priceParts.OfType<TPricePart>().Sum(pricePart => pricePart.Value);

        public override string ToString() => Sum.ToString("C", CurrencyFormat);
    }
}
