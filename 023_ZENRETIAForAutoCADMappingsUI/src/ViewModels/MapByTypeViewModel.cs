/*
 * Wraps a MapByType for editing and lists every property of the mapped AutoCAD type as a
 * PropertyMappingViewModel, carrying over the existing feature mapping where one matches by name.
 * SelectedProperty tracks the row being edited and notifies bindings.
 */
using ZENRETIA.ForAutoCAD.Mappings.DinSpec;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings;

using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.ViewModels
{
  public class MapByTypeViewModel : MapByType, INotifyPropertyChanged
  {
    PropertyMappingViewModel _selectedProperty;

    public event PropertyChangedEventHandler PropertyChanged;
    protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    public ObservableCollection<PropertyMappingViewModel> AllProperties { get; }

    public PropertyMappingViewModel SelectedProperty
    {
      get => _selectedProperty;
      set
      {
        _selectedProperty = value;
        NotifyPropertyChanged(nameof(SelectedProperty));
      }
    }

    public MapByTypeViewModel(MapByType from)
    {
      DinspecKey = from.DinspecKey;
      MappedProperties = from.MappedProperties;
      MappedTypeName = from.MappedTypeName;

      var type = AutoCADReflection.GetType(from.MappedTypeName);
      // CreateMany is called with its default order 0, so every Order is equal and the list is
      // sorted by MappedMemberName alone, for example "Area", "Layer", "Length". An unknown type
      // name yields an empty list.
      AllProperties = new ObservableCollection<PropertyMappingViewModel>(
        PropertyMappingViewModel.CreateMany(MappedProperties, type).OrderBy(mp=>mp.Order).ThenBy(mp=>mp.MappedMemberName));
    }
  }
}
