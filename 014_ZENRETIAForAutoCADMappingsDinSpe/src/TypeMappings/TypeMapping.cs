/*
 * Common contract for type mappings: identify an object's type and key, and extract its feature
 * values.
 */
using System;
using System.Xml.Serialization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;

namespace ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings
{
	/// <summary>
	/// The serializer must know the concrete subclasses to read and write a mixed list of type
	/// mappings.
	/// </summary>
	[XmlInclude(typeof(MapByType))]
	[XmlInclude(typeof(MapByProperty))]
	public abstract class TypeMapping
	{
		/// <summary>
		/// Compared with Type.FullName when looking up the mapping for an object.
		/// </summary>
		public string MappedTypeName { get; set; }

		/// <summary>
		/// Gives a name and an optional key, or null when the mapping does not apply.
		/// </summary>
		public abstract (string, Guid?)? GetDinspecType(DBObject element, Transaction ta);
		public abstract DINSPECFeatureValueIdentification[] GetMappedFeaturesValues(DBObject entity, Func<double, string, decimal> convertToTargetUnit);

		public override string ToString()
		{
			return MappedTypeName;
		}
	}
}
