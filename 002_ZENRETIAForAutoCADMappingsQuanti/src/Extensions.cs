/*
 * Finds quantity expressions for a type by walking its base-type chain and collecting the mappings
 * whose name equals each type's full name, most-derived type first. The first mapping in that
 * order with a non-null property for the unit wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ZENRETIA.ForAutoCAD.Mappings.Quantity
{
   public static class Extensions
   {
      public static string GetQuantityExpression(this Type type, QuantityMappingFile mappingFile, QuantityUnitType qut)
      {
         // Count gives an empty string from any mapping, so it matches the first one. With no
         // match the result is null.
         return mappingFile.GetMappingsFor(type).FirstOrDefault(m => m.GetProperty(qut) != null)?.GetProperty(qut);
      }

      public static IEnumerable<TypeMapping> GetMappingsFor(this QuantityMappingFile mappingFile, Type objectType)
      {
         if (objectType == null)
            return new List<TypeMapping>();

         TypeMapping tm = mappingFile.TypeMappings.FirstOrDefault(m => m.MappedTypeName == objectType.FullName);
         // The recursion stops once BaseType is null, which happens after System.Object.
         IEnumerable<TypeMapping> parent = mappingFile.GetMappingsFor(objectType.BaseType);

         if (tm == null)
            return parent;

         return parent.Prepend(tm);
      }

      private static PropertyInfo GetReadProperty(this Type type, string propertyName)
      {
         if (type == null || propertyName == null)
            return null;

         PropertyInfo pi = type.GetProperty(propertyName);
         if (pi != null && pi.CanRead)
            return pi;

         return GetReadProperty(type.BaseType, propertyName);
      }
   }
}
