/*
 * Holds the editable list of type mappings for the DIN dialog. Incoming mappings pass through the
 * shared converter into MappedTypes, and additions go to the same list. GetTypeMappings converts
 * them back for saving. SelectedMapping notifies bindings on every set.
 */
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings;
using ZENRETIA.ForAutoCAD.Mappings.UI.Converters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using System.ComponentModel;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.ViewModels
{
  public class DinspecMappingDialogViewModel : INotifyPropertyChanged
  {
    private static readonly TypeMappingConverter _typeMappingConverter = new TypeMappingConverter();
    private TypeMapping _selectedmapping;

    public TypeMapping SelectedMapping
    {
      get => _selectedmapping;
      set
      {
        _selectedmapping = value;
        NotifyPropertyChanged();
      }
    }

    public ObservableCollection<TypeMapping> MappedTypes { get; set; }

    public DinspecMappingDialogViewModel(IEnumerable<TypeMapping> typeMappings)
    {
      MappedTypes = new ObservableCollection<TypeMapping>(
        typeMappings.Select(tm => _typeMappingConverter.Convert(tm)));
    }

    public void AddTypeMapping(TypeMapping mapping)
    {
      // Names are unique: a mapping whose MappedTypeName is already listed is ignored, and the
      // selection stays as it was.
      if (!MappedTypes.Any(m => m.MappedTypeName == mapping.MappedTypeName))
      {
        var newItem = _typeMappingConverter.Convert(mapping);

        MappedTypes.Add(newItem);
        // Selecting the new entry raises PropertyChanged so the view can show it.
        SelectedMapping = newItem;
      }
    }

    public IEnumerable<TypeMapping> GetTypeMappings()
    {
      // Lazy: ConvertBack runs only when the caller enumerates. The result is ordered by
      // MappedTypeName, so "B" comes before "C" whatever their places in the list.
      return MappedTypes.Select(mapping => _typeMappingConverter.ConvertBack(mapping)).OrderBy(mapping=> mapping.MappedTypeName);
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// CallerMemberName supplies the calling property's name, so SelectedMapping's setter reports
    /// "SelectedMapping".
    /// </summary>
    void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
