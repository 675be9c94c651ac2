using System.Windows;
using System.Windows.Controls;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.Views
{
  /// <summary>
  /// Interaction logic for MapByPropertyView.xaml
  /// </summary>
  public partial class MapByPropertyView : UserControl
  {
    public MapByPropertyView()
    {
      InitializeComponent();
    }
  }
}
