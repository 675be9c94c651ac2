/*
 * Converts drawing measurements into target units. It reads the drawing's insertion unit from the
 * working database, adds an area or volume suffix, then looks up a fixed factor table.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using ZENRETIA.ForAutoCAD.Mappings.Quantity;

namespace ZENRETIA.ForAutoCAD.AutoCADApi;

internal static class UnitHandling
{
	/// <summary>
	/// Keys are (from, to) pairs; a pair not listed falls through to the warning path.
	/// </summary>
	private static Dictionary<(string from, string to), double> ConversionFactors { get; } = new Dictionary<(string, string), double>
			{
					{ ("m", "mm"), 1_000 },
					{ ("mm", "m"), 0.001 },
					{ ("mm2", "m2"), 0.000_001 },
			};

	public static QuantityUnitType GetUnitType(this string unit)
	{
		return unit switch
		{
			"m2" => QuantityUnitType.SquareArea,
			"m" => QuantityUnitType.Length,
			_ => QuantityUnitType.Unknown
		};
	}

	/// <summary>
	/// Equal units return the value unchanged. An unlisted pair logs a warning and also returns the
	/// value unconverted, so a failed conversion cannot be told apart by the result.
	/// </summary>
	public static decimal Convert(this double value, string from, string to)
	{
		if (from == to)
		{
			return (decimal)value;
		}

		if (ConversionFactors.TryGetValue((from, to), out var factor))
		{
			return (decimal)(value * factor);
		}

		Logger.Instance.Warn("Unknown Unit-Conversion: {from} -> {to}.", from, to);
		return (decimal)value;
	}

	/// <summary>
	/// Example: insertion unit mm and target m2 give from mm2, so 2,500,000 times 0.000001 yields
	/// 2.5.
	/// </summary>
	public static decimal Convert(this double value, string to)
	{
		string from = GetDrawingInsertionUnit();

		switch (GetUnitType(to))
		{
			case QuantityUnitType.SquareArea:
				from += "2";
				break;
			case QuantityUnitType.Volume:
				from += "3";
				break;
		}

		return Convert(value, from, to);
	}

	/// <summary>
	/// Only millimetres and metres are mapped; any other insertion unit throws, which stops the
	/// two-argument Convert.
	/// </summary>
	public static string GetDrawingInsertionUnit()
	{
		UnitsValue insUnits = HostApplicationServices.WorkingDatabase.Insunits;

		switch (insUnits)
		{
			case UnitsValue.Millimeters:
				return "mm";
			case UnitsValue.Meters:
				return "m";
			default:
				throw new NotImplementedException($"Unit-Conversion with Unit {insUnits} is not implemented.");
		}
	}
}
