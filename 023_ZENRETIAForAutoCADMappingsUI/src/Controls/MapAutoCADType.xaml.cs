using System;
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Input;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.Controls
{
    /// <summary>
    /// Interaction logic for MapAutoCADType.xaml
    /// </summary>
    public partial class MapAutoCADType : UserControl
    {
        public RelayCommand MapByPropertyCommand { get; }
        public RelayCommand MapByTypeCommand { get; }

        private Type _selectedType;

        public Type SelectedType
        {
            get => _selectedType; set
            {
                _selectedType = value;

                // Both commands depend on SelectedType, so buttons refresh their enabled state
                // whenever it changes.
                MapByPropertyCommand.NotifyCanExecuteChanged();
                MapByTypeCommand.NotifyCanExecuteChanged();
            }
        }

        /// <summary>
        /// Raised with a new, mostly empty mapping; nothing is added when no handler is attached.
        /// </summary>
        public event EventHandler<TypeMapping> AddTypeMapping;

        public MapAutoCADType()
        {
            InitializeComponent();

            MapByPropertyCommand = new RelayCommand(MapByProperty_Click, () => SelectedType != null);
            MapByTypeCommand = new RelayCommand(MapByType_Click, () => SelectedType != null);

            // The control is its own DataContext so the XAML can bind to SelectedType and the
            // commands; it is set once the commands exist, as they raise no change notice.
            DataContext = this;
        }

        private void MapByProperty_Click()
        {
            // Rechecked because Execute can be invoked directly, bypassing CanExecute.
            if (SelectedType != null)
            {
                AddTypeMapping?.Invoke(this, new MapByProperty
                {
                    MappedTypeName = SelectedType.FullName
                });
            }
        }

        private void MapByType_Click()
        {
            if (SelectedType != null)
            {
                AddTypeMapping?.Invoke(this, new MapByType
                {
                    MappedTypeName = SelectedType.FullName
                });
            }
        }
    }
}
