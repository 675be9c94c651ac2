// Stand-in for AutoCAD.Extensions.UI.Dialogs.AddinBaseDialog: the WPF window the add-ins' dialogs derive
// from. OK (Enter or a button bound to OkCommand) and Cancel (Escape or CancelCommand) run OnOk / OnCancel,
// which close the dialog with its result.
using System.Windows;
using System.Windows.Input;
using AutoCAD.Extensions.UI.Runtime;

namespace AutoCAD.Extensions.UI.Dialogs
{
    public class AddinBaseDialog : Window
    {
        public static RoutedCommand OkCommand { get; } = new RoutedCommand(nameof(OkCommand), typeof(AddinBaseDialog));
        public static RoutedCommand CancelCommand { get; } = new RoutedCommand(nameof(CancelCommand), typeof(AddinBaseDialog));

        public AddinBaseDialog()
        {
            CommandBindings.Add(new CommandBinding(OkCommand, (s, e) => OnOk(s, e)));
            CommandBindings.Add(new CommandBinding(CancelCommand, (s, e) => OnCancel(s, e)));
            InputBindings.Add(new KeyBinding(OkCommand, Key.Enter, ModifierKeys.None));
            InputBindings.Add(new KeyBinding(CancelCommand, Key.Escape, ModifierKeys.None));
        }

        public AddinBaseDialog(AutoCADAddin addin) : this() { Title = addin.GetType().Assembly.GetName().Name; }

        public virtual void OnOk(object sender, ExecutedRoutedEventArgs e) => DialogResult = true;

        public virtual void OnCancel(object sender, ExecutedRoutedEventArgs e) => DialogResult = false;
    }
}
