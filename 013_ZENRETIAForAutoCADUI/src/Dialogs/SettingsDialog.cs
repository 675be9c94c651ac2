/*
 * A settings dialog backed by SettingsViewModel. OK saves the view model before the base class
 * closes the dialog, and Cancel reloads it so unsaved edits are discarded. The password is synced
 * by hand, because WPF's PasswordBox.Password cannot be data-bound.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AutoCAD.Extensions.UI.Dialogs;
using ZENRETIA.ForAutoCAD.UI.ViewModels;
using ZENRETIA.ForAutoCAD.WebApi;
using NTI.Toolkit.WPF.Converters;

namespace ZENRETIA.ForAutoCAD.UI.Dialogs;

/// <summary>
/// Dialog with application settings.
/// </summary>
public partial class SettingsDialog : AddinBaseDialog
{
    public ZENRETIAServiceType SelectedServiceType { get; set; }

    /// <summary>
    /// Static so XAML can reference one shared instance of the boolean-inverting converter.
    /// </summary>
    public static InverseBooleanConverter InverseBooleanConverter { get; } = InverseBooleanConverter.Instance;
    
    public SettingsDialog(ZenretiaAddin addin)
        : base(addin)
    {
        InitializeComponent();
        ViewModel = new SettingsViewModel();
        // Copies the stored password into the box once. After that, PasswordChanged pushes edits
        // back to the view model.
        passwordBox.Password = ViewModel.Password;
    }

    private SettingsViewModel ViewModel {
        get => (SettingsViewModel)DataContext;
        set => DataContext = value;
    }

    public override void OnOk(object sender, ExecutedRoutedEventArgs e)
    {
        // Saving happens before the base OK handling, so settings are persisted before the dialog
        // closes.
        ViewModel.Save();
        base.OnOk(sender, e);
    }

    public override void OnCancel(object sender, ExecutedRoutedEventArgs e)
    {
        ViewModel.Reload();
        base.OnCancel(sender, e);
    }
    
    private void PasswordChanged(object sender, RoutedEventArgs e)
    {
        // Runs on every keystroke, so the view model always holds the current password text.
        ViewModel.Password = ((PasswordBox)sender).Password;
    }
}
