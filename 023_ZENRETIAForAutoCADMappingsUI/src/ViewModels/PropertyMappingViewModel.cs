/*
 * Pairs each property of an AutoCAD type with its feature mapping, if it has one, for display.
 * ToFeatureMapping turns a row back into a plain FeatureMapping.
 */
using ZENRETIA.ForAutoCAD.Mappings.DinSpec;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.ViewModels
{
  public class PropertyMappingViewModel : FeatureMapping
  {
    public Type MappedType { get; }
    public uint Order { get; }

    /// <summary>
    /// Row for a property with no mapping yet: only the member name is set.
    /// </summary>
    public PropertyMappingViewModel(string mappedMembername, Type mappedType, uint order)
    {
      MappedMemberName = mappedMembername;
      this.MappedType = mappedType;
      this.Order = order;
    }

    public PropertyMappingViewModel(FeatureMapping from, Type mappedType, uint order)
    {
      this.MappedType = mappedType;
      this.Order = order;

      DinspecKey = from.DinspecKey;
      DomainValues = from.DomainValues;
      ExpectedUnit = from.ExpectedUnit;
      MappedMemberName = from.MappedMemberName;
      Type = from.Type;
    }

    /// <summary>
    /// Mappings whose name matches none of the type's properties are left out of the result.
    /// SingleOrDefault throws InvalidOperationException if two mappings share a member name.
    /// MappedType is the property's declaring class, so an inherited property reports its base
    /// class, and every row gets the same order.
    /// </summary>
    public static IEnumerable<PropertyMappingViewModel> CreateMany(IEnumerable<FeatureMapping> mappedProperties, Type mappedType, uint order = 0)
    {
      return AutoCADReflection.GetPropertiesNotOverriden(mappedType)
        .Select(p =>
        {
          var mappedProperty =mappedProperties.SingleOrDefault(mp => mp.MappedMemberName == p.Name);
          if (mappedProperty != null)
          {
            return new PropertyMappingViewModel(mappedProperty, p.DeclaringType, order);
          }
          return new PropertyMappingViewModel(p.Name, p.DeclaringType, order);
        });
    }

    /// <summary>
    /// Copies the five mapping fields and leaves out MappedType and Order, which exist only for the
    /// view.
    /// </summary>
    public FeatureMapping ToFeatureMapping()
    {
      FeatureMapping mapping = new FeatureMapping
      {
        DinspecKey = DinspecKey,
        DomainValues = this.DomainValues,
        ExpectedUnit = this.ExpectedUnit,
        MappedMemberName = this.MappedMemberName,
        Type = this.Type
      };
      return mapping;
    }
  }
}
