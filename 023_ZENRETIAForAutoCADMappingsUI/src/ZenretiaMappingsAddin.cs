/*
 * Registers the add-in's two AutoCAD commands, each with a ribbon button. They open the DIN BIM
 * Cloud and quantity mapping dialogs modally, wrapped in the current document's HandleException
 * call. The shared log factory is disposed on unload.
 */
using ZENRETIA.ForAutoCAD.Mappings.UI.Dialogs;

using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.NLog;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;

using NLog;

using System.IO;

using AutoCAD.Extensions.UI.Runtime;

namespace ZENRETIA.ForAutoCAD.Mappings.UI
{
  public class ZenretiaMappingsAddin : AutoCADAddin
  {
    /// <summary>
    /// Created once for the class; the base add-in gets a logger from it through the constructor.
    /// </summary>
    private static readonly NLog.LogFactory logFactory = ConfigureExtensions.CreateLogFactory(typeof(ZenretiaMappingsAddin));
    public ZenretiaMappingsAddin() : base(typeof(ZenretiaMappingsAddin), logFactory.GetLogger("ZENRETIA.ForAutoCAD.Mappings")) {}

    [CommandMethod("zenretiaDINBIMCloudMapping")]
    [RibbonButton("pack://application:,,,/ZENRETIA.ForAutoCAD.Mappings.UI;component/Resources/din-bim-cloud.ico", "", Text = "DIN BIM Cloud\nMapping")]
    public void DINBIMCloudMapping()
    {
      Application.DocumentManager.CurrentDocument.HandleException(() =>
      {
        try
        {
          // The dialog's constructor reads the mapping file. An IOException from that read, or
          // from the running window, is shown as a message box instead of reaching
          // HandleException.
          Application.ShowModalWindow(new DinBimCloudMappingDialog());
        }
        catch (IOException e)
        {
          System.Windows.MessageBox.Show(e.Message, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }

      });
    }

    [CommandMethod("zenretiaQuantityMapping")]
    [RibbonButton("", "", Text = "Quantity\nMapping")]
    public void QuantityMapping()
    {
      Application.DocumentManager.CurrentDocument.HandleException(() =>
      {
        // No IOException catch here, so any exception is left to the surrounding HandleException
        // call.
        Application.ShowModalWindow(new Dialogs.QuantityMappingDialog());
      });
    }

    public override void Terminate()
    {
      // The base shuts down first, while the factory can still log, and only then is the factory
      // disposed.
      base.Terminate();
      logFactory.Dispose();
    }
  }
}
