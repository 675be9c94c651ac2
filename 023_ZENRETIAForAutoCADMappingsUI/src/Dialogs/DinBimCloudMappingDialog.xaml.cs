/*
 * Window that loads the DIN mapping file, shows its type mappings through a view model and, on OK,
 * writes the edited list back as a new file.
 */
using ZENRETIA.ForAutoCAD.Mappings.DinSpec;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZENRETIA.ForAutoCAD.Mappings.UI.ViewModels;
using System.IO;
using ZENRETIA.ForAutoCAD.Mappings.UI.Converters;
using AutoCAD.Extensions.UI.Dialogs;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.Dialogs
{
  public partial class DinBimCloudMappingDialog : AddinBaseDialog
  {
    private readonly DinspecMappingFile _mappingFile;

    public DinspecMappingDialogViewModel ViewModel { get; set; }

    public DinBimCloudMappingDialog()
    {
      _mappingFile = DinspecMappingFile.Read(true);
      // ViewModel is set before InitializeComponent so that bindings made while the XAML loads
      // find it, since the property raises no change notice.
      ViewModel = new DinspecMappingDialogViewModel(_mappingFile.TypeMappings);
      InitializeComponent();
    }

    private void AddType(object sender, TypeMapping e)
    {
      ViewModel.AddTypeMapping(e);
    }

    public override void OnOk(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
    {
      try
      {
        // The saved file is built from the view model's converted, name-sorted mappings, not from
        // _mappingFile.
        new DinspecMappingFile(ViewModel.GetTypeMappings()).Save();
        MessageBox.Show("Save successful");
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.ToString(), "Error saving Mapping File", MessageBoxButton.OK, MessageBoxImage.Error);
      }
    }

    private void AddinBaseDialog_Closing(object sender, CancelEventArgs e)
    {
      // Releases the file read in the constructor when the window closes.
      _mappingFile.Dispose();
    }
  }
}
