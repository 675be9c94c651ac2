/*
 * Registers AutoCAD commands that export the current drawing. The GAEB command builds default
 * options with an output path taken from the drawing name and the default phase, then shows the
 * options dialog. If the user confirms, it runs the GAEB export and reports either the file or the
 * exception. The LV command has a dialog variant and a command-line variant, and runs its steps in
 * order: require a saved drawing, create a temporary folder, ask for the .mmc target, export GAEB
 * and then IFC into that folder, and hand all files and mappings to the LV service. Both commands
 * share a lazily created costs service, and the log factory is released on termination.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;
using AutoCAD.Extensions.UI.Runtime;
using ZENRETIA.ForAutoCAD.Export.GAEB;
using ZENRETIA.ForAutoCAD.Export.UI.Dialog;
using ZENRETIA.ForAutoCAD.Export.UI.Resources;
using ZENRETIA.ForAutoCAD.AutoCADApi;
using Autodesk.Windows;
using ZENRETIA.ForAutoCAD.WebApi;
using NLog;
using AutoCAD.Extensions.NLog;
using MessageBox = System.Windows.MessageBox;
using ZENRETIA.ForAutoCAD.Export.LV;
using static ZENRETIA.ForAutoCAD.Export.LV.Extensions;
using Autodesk.AutoCAD.EditorInput;

namespace ZENRETIA.ForAutoCAD.Export.UI
{
    public class ZenretiaExportAddin : AutoCADAddin
    {
        /// <summary>
        /// Static, so it is shared by every instance; Terminate disposes it.
        /// </summary>
        private static readonly LogFactory _logFactory = ConfigureExtensions.CreateLogFactory(typeof(ZenretiaExportAddin));
        private readonly Lazy<CostsService> _costsService;

        public ZenretiaExportAddin() : base(typeof(ZenretiaExportAddin), _logFactory.GetLogger("ZENRETIA.ForAutoCAD.Export"))
        {
            // Lazy, so the service is only obtained when an export first needs cost data, and the
            // same instance is then reused by both commands.
            this._costsService = new Lazy<CostsService>(() =>
            {
                var _ = ZENRETIAService.GetInstance(Logger, out bool logged);
                return new CostsService(_);
            });
        }

        [RibbonButtonFromResource(typeof(GaebExportResources), TextKey = nameof(GaebExportResources.CommandText), ToolTipKey = nameof(GaebExportResources.CommandTooltip), LargeImageKey = nameof(GaebExportResources.icon_export_gaeb_32x32), Size = RibbonItemSize.Large)]
        [CommandMethod("zenretiaExportGAEB")]
        public void Gaeb()
        {
            var document = Application.DocumentManager.CurrentDocument;
            var exportOptions = new GaebExportOptions();
            // The phase enum name becomes the file extension: for a drawing at C:\plans\house.dwg
            // the default target is C:\plans\house.<phase name>.
            exportOptions.OutputFile = new FileInfo(Path.ChangeExtension(document.Name, exportOptions.Phase.ToString()));
            var dialog = new GaebExportDialog(exportOptions, this);
            // ShowModalWindow returns a nullable bool; both null and false count as cancel, so
            // nothing is exported.
            if (Application.ShowModalWindow(dialog) ?? false)
            {
                var exportResult = new GaebExportService(this._costsService.Value).Export(document, exportOptions);
                if (exportResult.ExportSuccessful)
                    MessageBox.Show(string.Format(GaebExportResources.ExportSuccessfulMessage, exportResult.ExportedFile), GaebExportResources.CommandText);
                else
                {
                    Logger.Error(exportResult.Exception, "Error exporting GAEB");
                    MessageBox.Show(string.Format(GaebExportResources.ExportErrorMessage, exportResult.Exception.ToString()), GaebExportResources.CommandText, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                }
            }
        }

        [RibbonButtonFromResource(typeof(LVExportResources), TextKey = nameof(LVExportResources.CommandText), ToolTipKey = nameof(LVExportResources.CommandTooltip), LargeImageKey = nameof(LVExportResources.icon_export_LV_32x32), Size = RibbonItemSize.Large)]
        [CommandMethod("zenretiaExportLV")]
        public void LVDialog() => Lv(false);


        [CommandMethod("-zenretiaExportLV")]
        public void LVCommand() => Lv(true);

        public void Lv(bool dialogless)
        {
            var document = Application.DocumentManager.CurrentDocument;
            var editor = document.Editor;
            var docName = document.Name;
            var docNameWOExtension = Path.GetFileNameWithoutExtension(docName);
            
            // An unsaved drawing has no file path, and every output name below is derived from
            // that path.
            if (!document.IsNamedDrawing)
            {
                LogAndShowMessage(Logger, LVExportResources.SaveDrawingPrompt, LVExportResources.DialogBoxTitle, null, dialogless ? editor: null);
                return;
            }
            var tempDirInfo = GetTemporaryDirectory(Logger);
            // GetTemporaryDirectory returns null when the folder could not be made; the export stops.
            if (tempDirInfo == null)
            {
                LogAndShowMessage(Logger, string.Format(LVExportResources.ErrorCreatingTempDir, Path.Combine(Path.GetTempPath(), "Autodesk", "ACAD")), LVExportResources.DialogBoxTitle, null, dialogless ? editor : null);
                return;
            }
            LVExportService lvExportService = new LVExportService(document);
            
            // 1. export mmc
            lvExportService.MmcFileInfo = GetNewFileName(Logger, (dialogless ? editor : null), new FileInfo(Path.ChangeExtension(docName, "mmc")), LVExportResources.DialogBoxTitle, LVExportResources.MessageNewFileName);
            // A null result from the file-name prompt means the user declined, and the export
            // stops before any GAEB or IFC work.
            if (lvExportService.MmcFileInfo == null)
            {
                LogAndShowMessage(Logger, LVExportResources.ExportAborted, LVExportResources.DialogBoxTitle, null, dialogless ? editor : null);
                return;
            }

            // 2. export gaeb
            lvExportService.GaebFileInfo = ExportGaeb(document, _costsService.Value, docNameWOExtension, tempDirInfo.FullName, out var gaebMappings, out var exportResult);
            lvExportService.GaebMappings = gaebMappings;

            if (!exportResult.ExportSuccessful)
            {
                // The partly written GAEB file is deleted so no stale temporary output remains.
                LogAndShowMessage(Logger, LVExportResources.GaebExportErrorMessage, LVExportResources.DialogBoxTitle, exportResult.Exception, dialogless ? editor : null);
                DeleteFile(Logger, lvExportService.GaebFileInfo);
                return;
            }

            // 3. Export ifc
            try
            {
                // The distinct keys of the GAEB mappings decide which items the IFC export
                // includes. For example, keys A, A, B yield A and B.
                lvExportService.IfcFileInfo = ExportIFC(Logger, editor, docNameWOExtension, tempDirInfo.FullName,
                    lvExportService.GaebMappings.Select(o => o.Key).Distinct(), out var ifcMappings);

                lvExportService.IfcMappings = ifcMappings;
            }
            catch (Exception ex)
            {
                LogAndShowMessage(Logger, LVExportResources.IfcExportErrorMessage, LVExportResources.DialogBoxTitle,
                    ex, dialogless ? editor : null);
                DeleteFile(Logger, lvExportService.IfcFileInfo);
                return;
            }

            // 4. Temporäre Daten bereitstellen
            // siehe oben

            // 5. .mmc und geordnetes .ifc in ein Verzeichnis exportieren
            try
            {
                // Export consumes the mmc, GAEB and IFC file infos and both mapping sets assigned
                // above, so it must run last.
                lvExportService.Export();
            }
            catch (Exception ex)
            {
                LogAndShowMessage(Logger, LVExportResources.ExportUnsuccessful, LVExportResources.DialogBoxTitle, ex, dialogless ? editor : null);
                // On failure the .mmc target is removed so that no incomplete result is left at
                // the chosen path.
                DeleteFile(Logger, lvExportService.MmcFileInfo);

                return;
            }

            LogAndShowMessage(Logger, string.Format(LVExportResources.ExportSuccesful, lvExportService.MmcFileInfo.FullName), LVExportResources.DialogBoxTitle, null, dialogless ? editor : null);
        }

        public override void Terminate()
        {
            // Base cleanup runs first, and the shared log factory is disposed afterwards so that
            // logging stays available during the base shutdown.
            base.Terminate();
            _logFactory.Dispose();
        }
    }
}
