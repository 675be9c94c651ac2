/*
 * A combo box listing AutoCADReflection.ConcreteDBObjects; the static constructor makes WPF look
 * up a default style keyed to this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.Controls
{
    public class AutoCADTypes : ComboBox
    {
        public AutoCADTypes()
        {
            ItemsSource = AutoCADReflection.ConcreteDBObjects;
        }

        static AutoCADTypes()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AutoCADTypes), new FrameworkPropertyMetadata(typeof(AutoCADTypes)));
        }
    }
}
