/*
 * Helpers for finding the mapping that applies to a CLR type, collecting feature mappings, and
 * turning wildcard patterns into regexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec;

namespace ZENRETIA.ForAutoCAD.Mappings.DinSpec
{
	public static class Extensions
	{
		public static TypeMapping GetMappingFor(this DinspecMappingFile mappingFile, Type entityType)
		{
			if (entityType is null)
				return null;

			// The match is on the exact full type name. Otherwise the search repeats on the base
			// type, so a base-class mapping covers derived types. Null is returned once the chain
			// runs out.
			var m = mappingFile.TypeMappings.FirstOrDefault(m => m.MappedTypeName == entityType.FullName);

			if (m is null)
				return GetMappingFor(mappingFile, entityType.BaseType);
			else
				return m;
		}

		/// <summary>
		/// Only type-based mappings carry feature mappings; other kinds are skipped.
		/// </summary>
		public static IEnumerable<FeatureMapping> GetFeatureMappings(this IEnumerable<TypeMapping> typeMappings)
		{
			return typeMappings
					.OfType<MapByType>()
					.SelectMany(mapByType => mapByType.MappedProperties);
		}

		public static Regex ToRegex(this string input)
		{
			// "*" matches any run and "?" matches one character, with the pattern anchored at both
			// ends: "Pipe*" matches "Pipe 100" but not "A Pipe". Other regex characters keep their
			// regex meaning.
			return new Regex("^" + input.Replace("*", ".*").Replace('?', '.') + "$");
		}
	}
}
