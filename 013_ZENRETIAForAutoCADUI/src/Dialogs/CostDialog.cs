/*
 * Loads the drawing's cost elements into the view model while a progress bar shows how far loading
 * has got. RefreshAsync resets the cursor, progress bar and element list, then passes a
 * ProgressCollection to CostsService. The first callback sets the bar's maximum, and the second
 * adds each element and advances the bar. Both run through Dispatcher.Invoke so UI updates happen
 * on the UI thread. The finally block hides the bar and restores the cursor even when loading
 * fails.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZENRETIA.ForAutoCAD.AutoCADApi;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using ZENRETIA.ForAutoCAD.UI.ViewModels;
using ZENRETIA.ForAutoCAD.WebApi;
using NLog;

namespace ZENRETIA.ForAutoCAD.UI.Dialogs;

public partial class CostDialog : UserControl
{
    private readonly CostsService _costsService;
    private readonly ILogger _logger;
    private readonly CostViewModel _viewModel;

    public CostDialog(ZENRETIAService zenretiaService, ILogger logger)
    {
        // Each dialog builds its own CostsService on top of the shared ZENRETIAService.
        _costsService = new(zenretiaService);
        _logger = logger;

        InitializeComponent();
        _viewModel = new();
        DataContext = _viewModel;
    }

    public async Task RefreshAsync()
    {
        Cursor = Cursors.Wait;
        progress_update.Visibility = Visibility.Visible;
        progress_update.Value = 0;
        // Clearing first prevents a repeated refresh from duplicating elements.
        _viewModel.BimElements.Clear();

        var progressCollection = new ProgressCollection<BIMElement>(
            (int max) =>
            {
                Dispatcher.Invoke(() => progress_update.Maximum = max);
            },
            (BIMElement bimElement) =>
            {
                Dispatcher.Invoke(() =>
                {
                    _viewModel.BimElements.Add(bimElement);
                    progress_update.Value += 1;
                });
            }
        );

        try
        {
            await _costsService.GetDrawingCostsAsync(progressCollection);
        }
        catch (Exception ex)
        {
            // Failures are only logged. Elements added before the error stay in the list.
            _logger.Error(ex, "Error updating Drawing Costs");
        }
        finally
        {
            Dispatcher.Invoke(() =>
            {
                progress_update.Visibility = Visibility.Collapsed;
                Cursor = Cursors.Arrow;
            });
        }
    }
}
