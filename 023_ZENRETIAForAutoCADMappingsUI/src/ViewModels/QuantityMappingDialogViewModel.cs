/*
 * View model for the quantity mapping dialog. It wraps each stored type mapping in a
 * QuantityTypeMappingViewModel and lets the user append one for a chosen type. The toolkit
 * generates AddSelectedTypeCommand from the RelayCommand method, and that command is enabled only
 * while a type is selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZENRETIA.ForAutoCAD.Mappings.Quantity;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.ViewModels
{
  public partial class QuantityMappingDialogViewModel : ObservableObject
  {
    private Type _selectedTypeToAdd;
    public ObservableCollection<QuantityTypeMappingViewModel> MappedTypes { get; set; }

    public QuantityMappingDialogViewModel(IEnumerable<TypeMapping> typeMappings)
    {
      MappedTypes = new ObservableCollection<QuantityTypeMappingViewModel>(typeMappings.Select(tm => new QuantityTypeMappingViewModel(tm)));
    }

    public Type SelectedTypeToAdd
    {
      get => _selectedTypeToAdd;
      set
      {
        // SetProperty returns true only when the value changed. The command then re-queries
        // CanAddSelectedType so its enabled state follows the selection.
        if (SetProperty(ref _selectedTypeToAdd, value))
        {
          AddSelectedTypeCommand.NotifyCanExecuteChanged();
        }
      }
    }

    [RelayCommand(CanExecute = nameof(CanAddSelectedType))]
    void AddSelectedType()
    {
      // SelectedTypeToAdd is not cleared afterwards.
      MappedTypes.Add(new QuantityTypeMappingViewModel(SelectedTypeToAdd));
    }

    private bool CanAddSelectedType => SelectedTypeToAdd != null;
  }
}
