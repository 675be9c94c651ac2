using System.Windows.Controls;
using System.Windows.Data;

namespace ZENRETIA.ForAutoCAD.Mappings.UI.Controls
{
  /// <summary>
  /// Shows the short name of the type it is given as data context, with its full name as tool tip.
  /// </summary>
  public class AutoCADTypeName : TextBlock
  {
    public AutoCADTypeName()
    {
      SetBinding(TextProperty, new Binding(nameof(System.Type.Name)));
      SetBinding(ToolTipProperty, new Binding(nameof(System.Type.FullName)));
    }
  }
}
