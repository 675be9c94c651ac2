/*
 * Gathers the public types of the AutoCAD database assembly, and of two further assemblies when
 * they can be loaded, and answers type and property lookups over them for the view models.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings;

namespace ZENRETIA.ForAutoCAD.Mappings.UI
{
  public static class AutoCADReflection
  {
    /// <summary>
    /// Re-runs the filter and sort over Types on every access, so it also sees the types the static
    /// constructor adds.
    /// </summary>
    public static IEnumerable<Type> AllDBObjects => Types
      .Where(t => t.IsSubclassOf(typeof(Autodesk.AutoCAD.DatabaseServices.DBObject)))
      .OrderBy(t => t.FullName);

    public static IEnumerable<Type> ConcreteDBObjects => AllDBObjects
      .Where(t => !t.IsAbstract);

    public static IEnumerable<Type> Types { get; } = typeof(Autodesk.AutoCAD.DatabaseServices.DBObject).Assembly.ExportedTypes;

    static AutoCADReflection()
    {
      // A missing assembly throws FileNotFoundException, which is swallowed so the list keeps just
      // the types it already has.
      try
      {
        var aecDb = Assembly.Load("AeccDbMgd");
        if (aecDb != null)
        {
          Types = Types.Union(aecDb.ExportedTypes);
        }
      }
      catch (FileNotFoundException)
      {}

      try
      {
        var aecPipe = Assembly.Load("AeccPressurePipesMgd");
        if (aecPipe != null)
        {
          Types = Types.Union(aecPipe.ExportedTypes);
        }
      }
      catch (FileNotFoundException)
      {}
    }

    public static IEnumerable<PropertyInfo> GetPropertiesNotOverriden(this Type type)
    {
      if (type is null) return Enumerable.Empty<PropertyInfo>();
      // Grouping by name keeps one property per name, such as indexers that share the name "Item".
      var properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly).OrderBy(p => p.Name).GroupBy(p => p.Name).ToDictionary(g => g.Key, g => g.First());
      // The recursion ends when BaseType is null, which the null check turns into an empty list.
      // Base properties are added only under names not yet taken, so the most derived declaration
      // wins.
      foreach (var prop in type.BaseType.GetPropertiesNotOverriden())
      {
        if (!properties.ContainsKey(prop.Name))
        {
          properties.Add(prop.Name, prop);
        }
      }
      return properties.Values;
    }

    public static Type GetType(string fullName)
    {
      // Returns null when the name matches no DBObject subclass.
      return AllDBObjects.FirstOrDefault(t => t.FullName == fullName);
    }


  }
}
