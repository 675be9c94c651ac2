/*
 * Displays the BIM elements held in SelectedElements and passes tree-view selection changes on as
 * SelectedElementChanged, with the new item cast to AbstractBIMElement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AutoCAD.Extensions.EditorInput;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using NTI.Toolkit.WPF.Converters;

namespace ZENRETIA.ForAutoCAD.UI.Views
{
    public partial class SelectedElementInfo : UserControl
    {
        /// <summary>
        /// Defaults to an empty sequence, so bindings never read null before a caller sets it.
        /// </summary>
        public static readonly DependencyProperty SelectedElementsProperty = DependencyProperty.Register(
            nameof(SelectedElements), typeof(IEnumerable<BIMElement>), typeof(SelectedElementInfo),
            new PropertyMetadata(Enumerable.Empty<BIMElement>())
        );

        public static NullVisibilityConverter NullVisibilityConverter { get; } =
            new() { Collapse = true };

        public IEnumerable<BIMElement> SelectedElements
        {
            get => (IEnumerable<BIMElement>)GetValue(SelectedElementsProperty);
            set => SetValue(SelectedElementsProperty, value);
        }

        public event EventHandler<AbstractBIMElement?>? SelectedElementChanged;

        public SelectedElementInfo()
        {
            InitializeComponent();
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object?> e)
        {
            // Items that are not an AbstractBIMElement arrive as null; the original sender is
            // passed on, not this control.
            SelectedElementChanged?.Invoke(sender, e.NewValue as AbstractBIMElement);
        }
    }
}
