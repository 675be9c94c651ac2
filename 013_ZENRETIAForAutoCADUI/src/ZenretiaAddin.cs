/*
 * AutoCAD add-in exposing commands and ribbon buttons. OpenDialogWindow builds a palette set
 * holding a browse dialog and a cost dialog over a shared ZENRETIAService, and rebuilds it when
 * GetInstance reports a newly created service or when no palette exists yet. Settings shows its
 * modal dialog, then reopens a visible palette so it can pick up a new service. HideMustered
 * toggles an overrule on every DBObject and forces regenerations. Terminate disposes the palette,
 * the browse dialog and the service, then the log factory last.
 */
using AutoCAD.Extensions.EditorInput;
using AutoCAD.Extensions.NLog;
using AutoCAD.Extensions.UI.Runtime;
using Autodesk.AutoCAD.ApplicationServices.Core;
using AcApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using ZENRETIA.ForAutoCAD.AutoCADApi;
using ZENRETIA.ForAutoCAD.UI.Dialogs;
using ZENRETIA.ForAutoCAD.UI.Properties;
using ZENRETIA.ForAutoCAD.WebApi;
using NLog;
using AcApplicationServices = Autodesk.AutoCAD.ApplicationServices;
using AcDatabService = Autodesk.AutoCAD.DatabaseServices;

namespace ZENRETIA.ForAutoCAD.UI
{
    public class ZenretiaAddin : AutoCADAddin
    {
        /// <summary>
        /// Static, so the factory exists before the base constructor that receives it.
        /// </summary>
        private static readonly LogFactory logFactory = ConfigureExtensions.CreateLogFactory(typeof(ZenretiaAddin));
        private BrowseDialog _browseDialog;
        private PaletteSet zenretiaPaletteSet;
        private bool regenerateOnDocumentActivated;

        public ZenretiaAddin() : base(typeof(ZenretiaAddin), logFactory)
        {
        }

        [CommandMethod("ZENRETIA")]
        [RibbonButton(@"pack://application:,,,/ZENRETIA.ForAutoCAD.UI;component/Resources/dbd-bim.ico", "",
            Text = "Fenster\nöffnen")]
        public void OpenDialogWindow()
        {
            var zenretiaService = ZENRETIAService.GetInstance(Logger, out var created);

            // The old palette is closed before a new one is built, so the palette is not left
            // holding a replaced service.
            if (created || zenretiaPaletteSet == null)
            {
                zenretiaPaletteSet?.Close();
                RefreshZenretiaPalleteSet(zenretiaService);
            }

            // After the block above the palette is never null.
            zenretiaPaletteSet.Visible = true;
            zenretiaPaletteSet.Dock = DockSides.Right;
        }

        private void RefreshZenretiaPalleteSet(ZENRETIAService zenretiaService)
        {
            zenretiaPaletteSet = new PaletteSet("zenretia") { MinimumSize = new System.Drawing.Size { Width = 450 } };
            zenretiaPaletteSet.StateChanged += ZenretiaPaletteSet_StateChanged;

            _browseDialog = new BrowseDialog(SelectionHandler.Instance, zenretiaService, Logger);
            zenretiaPaletteSet.AddVisual(Properties.Resources.Sample, _browseDialog);

            var costDialog = new CostDialog(zenretiaService, Logger);
            zenretiaPaletteSet.AddVisual(Properties.Resources.ConstructionCosts, costDialog);

            // Cost data is reloaded each time its tab is activated, matched by the palette's
            // resource name, not when the dialog is built.
            zenretiaPaletteSet.PaletteActivated += async (sender, e) =>
            {
                if (e.Activated.Name == Properties.Resources.ConstructionCosts) await costDialog.RefreshAsync();
            };
        }

        private void ZenretiaPaletteSet_StateChanged(object sender, PaletteSetStateEventArgs e)
        {
        }

        [CommandMethod("zenretiaSettings")]
        [RibbonButton(@"pack://application:,,,/ZENRETIA.ForAutoCAD.UI;component/Resources/icon_settings_32x32.png", "",
            Text = "Einstellungen")]
        public void Settings()
        {
            AcApplicationServices.Core.Application.ShowModalWindow(new SettingsDialog(this));
            // Reopens only a palette that is visible; OpenDialogWindow then rebuilds it if the
            // settings led to a new service.
            if (zenretiaPaletteSet != null && zenretiaPaletteSet.Visible) OpenDialogWindow();
        }

        [RibbonButton("", "", Text = "Bemusterte Elemente\nverbergen", CreateToggleButton = true,
            ToolTip = "Blendet alle Elemente aus, die einen BIM-Key haben")]
        public void HideMustered(bool isolate)
        {
            // The flag keeps this handler from being attached more than once; it regenerates each
            // drawing as it becomes active so the overrule's effect shows there too.
            if (!regenerateOnDocumentActivated)
            {
                AcApplication.DocumentManager.DocumentActivated += (sender, e) => { e.Document?.Editor.Regen(); };
                regenerateOnDocumentActivated = true;
            }

            if (isolate)
            {
                // The final false appends the overrule instead of placing it at the head;
                // Overruling is switched on globally here and left on when the overrule is
                // removed.
                Overrule.AddOverrule(RXObject.GetClass(typeof(DBObject)), HasBimDataOverrule.Instance, false);
                Overrule.Overruling = true;
            }
            else
            {
                Overrule.RemoveOverrule(RXObject.GetClass(typeof(DBObject)), HasBimDataOverrule.Instance);
            }

            // Regenerates the current drawing so the change shows at once.
            AcApplication.DocumentManager.CurrentDocument.Editor.Regen();
        }

        [CommandMethod("MatchBimKey", CommandFlags.UsePickSet)]
        [RibbonButton(@"pack://application:,,,/ZENRETIA.ForAutoCAD.UI;component/Resources/icon_brush_32x32.png", "", Text = "BIM-Key\nübertragen")]
        public async void MatchBimKey()
        {
            // Takes the shared service instance and ignores whether it was just created.
            await new MatchBimKey(ZENRETIAService.GetInstance(Logger, out _)).ExecuteAsync();
        }

        [CommandMethod("zenretiaHelp")]
        [RibbonButton(@"pack://application:,,,/ZENRETIA.ForAutoCAD.UI;component/Resources/icon_help_32x32.png", "",
            Text = "Hilfe")]
        public void Help()
        {
            ShowHelp();
        }

        public override void Terminate()
        {
            // Palette and dialog go before the service they use, and the log factory is disposed
            // after base termination, the last thing given it.
            zenretiaPaletteSet?.Dispose();
            _browseDialog?.Dispose();
            ZENRETIAService.DisposeService();
            base.Terminate();
            logFactory.Dispose();
        }
    }
}
