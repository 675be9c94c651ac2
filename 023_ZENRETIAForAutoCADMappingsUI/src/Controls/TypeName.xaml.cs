/*
 * Holds a type's full name and the Type it resolves to as two linked dependency properties, so
 * XAML can bind either side. Setting one writes the other from its change callback. The round trip
 * ends once a write leaves a value unchanged, because WPF then raises no callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.Controls
{
    /// <summary>
    /// Interaction logic for TypeName.xaml
    /// </summary>
    public partial class TypeName : UserControl
    {
        public static readonly DependencyProperty FullNameProperty =
               DependencyProperty.Register(nameof(FullName), typeof(string), typeof(TypeName), new PropertyMetadata(FullNameChanged));

        public string FullName
        {
            get => (string)GetValue(FullNameProperty);
            set => SetValue(FullNameProperty, value);
        }


        private static void FullNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null name is not passed on, so Type keeps its previous value.
            if (e.NewValue is string m)
                d.SetValue(TypeProperty, AutoCADReflection.GetType(m));
        }

        public static readonly DependencyProperty TypeProperty =
               DependencyProperty.Register(nameof(Type), typeof(Type), typeof(TypeName), new PropertyMetadata(TypeChanged));

        public Type Type 
        { 
            get => (Type)GetValue(TypeProperty); 
            set => SetValue(TypeProperty, value); 
        }
        
        private static void TypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null Type likewise leaves FullName as it was.
            if (e.NewValue is Type m)
                d.SetValue(FullNameProperty, m.FullName);
        }

        public TypeName()
        {
            InitializeComponent();
        }

        public override string ToString()
        {
            return FullName;
        }

    }
}
