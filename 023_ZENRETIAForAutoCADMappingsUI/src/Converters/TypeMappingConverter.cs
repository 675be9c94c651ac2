/*
 * Wraps MapByType and MapByProperty models in their editable view models, and rebuilds plain
 * models from those view models on the way back. Any other TypeMapping is returned unchanged in
 * both directions.
 */
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings;
using ZENRETIA.ForAutoCAD.Mappings.UI.ViewModels;
using System;
using System.Linq;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.Converters
{
    public class TypeMappingConverter
    {
        public TypeMapping Convert(TypeMapping value)
        {
            if (value is MapByType mapByType)
            {
                return new MapByTypeViewModel(mapByType);
            }
            else if (value is MapByProperty mapByProperty)
            {
                return new MapByPropertyViewModel(mapByProperty);
            }

            return value;
        }

        public TypeMapping ConvertBack(TypeMapping value)
        {
            if (value is MapByTypeViewModel mapByType)
            {
                // Only properties given a DinspecKey are written back, as feature mappings ordered
                // by MappedMemberName. For example, three listed properties of which one has a key
                // yield a set of one.
                return new MapByType
                {
                    MappedTypeName = mapByType.MappedTypeName,
                    DinspecKey = mapByType.DinspecKey,
                    MappedProperties = mapByType.AllProperties.Where(p => p.DinspecKey.HasValue).Select(p => p.ToFeatureMapping()).OrderBy(p => p.MappedMemberName).ToHashSet()
                };
            }
            else if (value is MapByPropertyViewModel mapByProperty)
            {
                // The type name, property name and value collection are carried over as they
                // stand.
                return new MapByProperty
                {
                    MappedTypeName = mapByProperty.MappedTypeName,
                    MappedPropertyName = mapByProperty.MappedPropertyName,
                    MappedPropertyValues = mapByProperty.MappedPropertyValues,
                };
            }
            return value;
        }
    }
}
