/*
 * Chooses an entity's type by reading one named property and matching its text against the
 * wildcard patterns of the value entries. The matching entry's name and key are returned. Objects
 * that are not entities, and values matching no entry, give null. This mapping produces no feature
 * values.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings
{
	public class MapByProperty : TypeMapping
	{
		public string MappedPropertyName { get; set; }
		public ObservableCollection<PropertyValueMapping> MappedPropertyValues { get; set; }

		public MapByProperty()
		{
			MappedPropertyValues = new ObservableCollection<PropertyValueMapping>();
		}

		public override (string, Guid?)? GetDinspecType(DBObject element, Transaction ta)
		{
			if (element is Entity entity)
			{
				var elementValue = entity.GetValue<object>(MappedPropertyName, ta).ToString();
				// SingleOrDefault throws when two patterns match the same value, so the patterns
				// must not overlap.
				var mappingValue = MappedPropertyValues.SingleOrDefault(mv=>mv.NameRegex.IsMatch(elementValue));
				if (mappingValue is not null)
					return (mappingValue.Name, mappingValue.DinspecKey);
				return null;
			}
			return null;
		}

		public override DINSPECFeatureValueIdentification[] GetMappedFeaturesValues(DBObject entity, Func<double, string, decimal> convertToTargetUnit)
		{
			// Always empty; property-based mappings define no features.
			return Array.Empty<DINSPECFeatureValueIdentification>();
		}
	}
}
