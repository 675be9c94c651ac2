/*
 * Shows the quantity mapping file for editing. The file is read first, and then DataContext is
 * bound TwoWay to MappingFile through QuantityMappingFileConverter, so the XAML works on a view
 * model. On OK the binding writes back, replacing MappingFile with a file rebuilt from the view
 * model, and that file is saved.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Data;
using AutoCAD.Extensions.UI.Dialogs;
using ZENRETIA.ForAutoCAD.Mappings.Quantity;
using ZENRETIA.ForAutoCAD.Mappings.UI.Converters;
using ZENRETIA.ForAutoCAD.Mappings.UI.ViewModels;
using NLog;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.Dialogs;

/// <summary>
/// Interaction logic for QuantityMappingDialog.xaml
/// </summary>
public partial class QuantityMappingDialog : AddinBaseDialog
{
    public QuantityMappingFile MappingFile { get; set; }

    private readonly BindingExpressionBase mappingFileBinding;

    public QuantityMappingDialog()
    {
        MappingFile = QuantityMappingFile.Read();

        InitializeComponent();

        mappingFileBinding = SetBinding(DataContextProperty,
                new Binding("MappingFile")
                {
                    Source = this,
                    Converter = new QuantityMappingFileConverter(),
                    Mode = BindingMode.TwoWay
                });
    }

    public override void OnOk(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
    {
        // Without this step Save would write MappingFile as it was read, not the one rebuilt from
        // the view model.
        mappingFileBinding.UpdateSource();

        MappingFile.Save();
    }
}
