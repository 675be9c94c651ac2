/*
 * Maps every object of the configured type to one key. It reads each mapped feature from a public
 * property of the object found by reflection. Any feature whose value cannot be read, converted or
 * matched is silently dropped, so the result may hold fewer entries than MappedProperties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;

namespace ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings
{
	public class MapByType : TypeMapping
	{
		public Guid? DinspecKey { get; set; }
		public HashSet<FeatureMapping> MappedProperties { get; set; }

		public MapByType()
		{
			MappedProperties = new HashSet<FeatureMapping>();
		}

		public override DINSPECFeatureValueIdentification[] GetMappedFeaturesValues(DBObject element, Func<double, string, decimal> convertToTargetUnit)
		{
			return MappedProperties.Select<FeatureMapping, DINSPECFeatureValueIdentification>(pm =>
			{
				try
				{
					// A missing property gives a null PropertyInfo, and the resulting exception
					// drops this feature.
					var value = element.GetType().GetProperty(pm.MappedMemberName).GetValue(element);
					decimal rvalue;
					switch (pm.Type)
					{
						case FeatureType.Numeric:
							// Doubles go through the caller's unit conversion. Other values are
							// parsed culture-invariantly, so "2.5" reads as 2.5 everywhere.
							if (value is double convertableValue)
								rvalue = convertToTargetUnit(convertableValue, pm.ExpectedUnit);
							else
								rvalue = decimal.Parse(value.ToString(), System.Globalization.CultureInfo.InvariantCulture);
							// A null feature key throws here, and the catch drops the feature.
							return new DINSPECNumericFeatureValueIdentification() { FeatureId = pm.DinspecKey.Value, Value = rvalue };
						case FeatureType.Domain:
							// More than one matching domain value throws and drops the feature,
							// and no match gives null, which is filtered out.
							var dV = pm.DomainValues.SingleOrDefault(d => d.ValueRegex.IsMatch(value.ToString()));
							if (dV is not null)
								return new DINSPECDomainFeatureValueIdentification() { FeatureId = pm.DinspecKey.Value, ValueId = dV.DinspecKey.Value };
							return null;
					}
				}
				catch (Exception) { return null; }
				// Reached only for a FeatureType value outside the listed cases.
				return null;
			}
			).Where(value => value is not null).ToArray();
		}

		public override (string, Guid?)? GetDinspecType(DBObject entity, Transaction ta)
		{
			// Never null: the object's runtime class name is paired with this mapping's key, even
			// when that key is null.
			return (entity.GetRXClass().Name, DinspecKey);
		}
	}
}
