/*
 * Editable quantity mapping for one AutoCAD type. The property names offered for the length, area
 * and volume choices come from reflection on the type. ToTypeMapping stores the type by full name
 * together with the three chosen names.
 */
using AutoCAD.Extensions.ApplicationServices;
using Autodesk.AutoCAD.BoundaryRepresentation;
using CommunityToolkit.Mvvm.ComponentModel;
using ZENRETIA.ForAutoCAD.Mappings.Quantity;
using ZENRETIA.ForAutoCAD.Mappings.UI.Converters;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata.Ecma335;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.ViewModels
{
  public class QuantityTypeMappingViewModel
  {
    public Type MappedType { get; }
    public IEnumerable<string> MappedTypesProperties { get;  }
    public string LengthProperty { get; set; }
    public string AreaProperty { get; set; }
    public string VolumeProperty { get; set; }

    public QuantityTypeMappingViewModel(Type mappedType)
    {
      MappedType = mappedType;
      // GetProperties with no flags returns public instance and static properties, inherited ones
      // included. A null type gives an empty list.
      MappedTypesProperties = mappedType?.GetProperties().Select(info => info.Name) ?? Enumerable.Empty<string>();
    }

    /// <summary>
    /// SingleOrDefault yields null for an unknown name and throws if two DBObject types share the
    /// full name.
    /// </summary>
    public QuantityTypeMappingViewModel(TypeMapping typeMapping) : this(AutoCADReflection.AllDBObjects.SingleOrDefault(t=>t.FullName == typeMapping.MappedTypeName))
    {
      LengthProperty = typeMapping.LengthProperty;
      AreaProperty = typeMapping.AreaProperty;
      VolumeProperty = typeMapping.VolumeProperty;
    }

    public TypeMapping ToTypeMapping()
    {
      // MappedType must be set. For a mapping whose type name did not resolve, it is null and
      // reading FullName throws.
      return new TypeMapping()
      {
        MappedTypeName = MappedType.FullName,
        LengthProperty = LengthProperty,
        AreaProperty = AreaProperty,
        VolumeProperty = VolumeProperty
      };
    }
  }
}
