/*
 * A decimal amount with a unit string, where addition is allowed only between equal units and
 * scaling keeps the unit.
 */
using System;

namespace ZENRETIA.ForAutoCAD.WebApi
{
    public struct Quantity
    {
        /// <summary>
        /// The default value has Value 0 and a null Unit.
        /// </summary>
        public static Quantity Null => default(Quantity);
        public string Unit { get; }
        public decimal Value { get; }
        
        public Quantity(decimal value, string unit)
        {
            Value = value;
            Unit = unit;
        }

        public static Quantity operator +(Quantity left, Quantity right)
        {
            // Units are compared as strings, so "m" + "m" works, "m" + "M" throws, and null
            // matches only null.
            if (left.Unit != right.Unit) {
                throw new InvalidOperationException($"It is not allowed to add [{left.Unit}] and [{right.Unit}].");
            }
            return new Quantity(left.Value + right.Value, left.Unit);
        }

        public static Quantity operator *(decimal scalar, Quantity quantity) => new Quantity(scalar * quantity.Value, quantity.Unit);

        public static bool operator ==(Quantity first, Quantity second) => first.Equals(second);

        public static bool operator !=(Quantity first, Quantity second) => !first.Equals(second);

        public override bool Equals(object obj) => obj is Quantity other && Value == other.Value && Unit == other.Unit;

        /// <summary>
        /// A null Unit makes the sum null, so the hash falls back to 0.
        /// </summary>
        public override int GetHashCode() => (Value.GetHashCode() + Unit?.GetHashCode()) ?? 0;

        public override string ToString() => $"{Value} {Unit}";
    }
}
