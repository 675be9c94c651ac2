/*
 * Wraps a MapByProperty for editing and adds the names of every property the mapped AutoCAD type
 * exposes, for choosing MappedPropertyName.
 */
using ZENRETIA.ForAutoCAD.Mappings.DinSpec;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings;

using System.Collections.Generic;
using System.Linq;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.ViewModels
{
  public class MapByPropertyViewModel : MapByProperty
  {
    public IEnumerable<string> AllPropertyNames { get; }

    public MapByPropertyViewModel(MapByProperty from)
    {
      MappedTypeName = from.MappedTypeName;
      MappedPropertyName = from.MappedPropertyName;
      MappedPropertyValues = from.MappedPropertyValues;

      // An unknown type name gives null here and so an empty name list. The Select is lazy and
      // reruns on each enumeration.
      var type = AutoCADReflection.GetType(MappedTypeName);
      this.AllPropertyNames = AutoCADReflection.GetPropertiesNotOverriden(type)
        .Select(p => p.Name);
    }
  }
}
