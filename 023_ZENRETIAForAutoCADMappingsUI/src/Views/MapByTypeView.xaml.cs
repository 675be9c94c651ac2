using System.Windows;
using System.Windows.Controls;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.Views
{
  /// <summary>
  /// Interaction logic for MapByTypeView.xaml
  /// </summary>
  public partial class MapByTypeview : UserControl
  {
    public MapByTypeview()
    {
      InitializeComponent();
    }
  }
}
