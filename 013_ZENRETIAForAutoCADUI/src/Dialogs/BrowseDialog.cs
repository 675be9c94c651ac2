/*
 * Hosts a WebView2 browser in which the user picks a BIM key, and writes that key to the chosen
 * AutoCAD elements. The constructor creates the view model, listens to its property changes,
 * initializes the service GUI with the callback URL, and subscribes to drawing selection changes.
 * A change to BimKeyUri in the view model navigates the browser there. A navigation ending in the
 * callback URL is cancelled and instead triggers UpdateBimKeys, which fetches the current key from
 * the service and stores it on each element in SelectedElements. Every other navigation toggles
 * the loading flag.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Interop;
using ZENRETIA.ForAutoCAD.AutoCADApi;
using ZENRETIA.ForAutoCAD.UI.ViewModels;
using ZENRETIA.ForAutoCAD.WebApi;
using Microsoft.Web.WebView2.Wpf;
using NLog;
using BIMElements = ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;

namespace ZENRETIA.ForAutoCAD.UI.Dialogs;

public partial class BrowseDialog : System.Windows.Controls.UserControl, IDisposable
{
    /// <summary>
    /// The web page signals a finished choice by navigating to a URL ending in this suffix. It is
    /// passed to InitializeGui, and NavigationStarting checks for it.
    /// </summary>
    public const string CallbackUrl = "autocadBimCallback";
    
    private readonly ZENRETIAService _zenretiaService;

    private readonly ILogger _logger;
    
    /// <summary>
    /// Typed access to DataContext. The cast fails if DataContext is ever set to something other
    /// than a BrowseViewModel.
    /// </summary>
    private BrowseViewModel Context
    {
        get => (BrowseViewModel)DataContext;
        set => DataContext = value;
    }

    public BrowseDialog(SelectionHandler selectionHandler, ZENRETIAService zenretiaService, ILogger logger)
    {
        _zenretiaService = zenretiaService;
        _logger = logger;

        InitializeComponent();
        Context = new BrowseViewModel(_zenretiaService, _logger);
        Context.PropertyChanged += Context_PropertyChanged;
        _zenretiaService.InitializeGui(CallbackUrl, true);
        
        // Initialize selection and register for selection handler and detach onleaving dialog
        selectionHandler.ObjectSelected += HandleObjectSelected;
        // Unsubscribing on Unloaded stops the selection handler from keeping this dialog alive and
        // from updating it after it is gone.
        Unloaded += (s, e) => selectionHandler.ObjectSelected -= HandleObjectSelected;
        // Waits synchronously for the current selection to be converted, so the dialog starts with
        // the selected entities filled in.
        Context.SelectedEntities = BIMElements.BIMElement.CreateManyAsync(selectionHandler.SelectedObjects, _zenretiaService).Result;
    }
        
    private void Context_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(BrowseViewModel.BimKeyUri))
        {
            // Dispatcher.Invoke runs the Source assignment on the UI thread, which the WebView
            // control requires, whichever thread raised the change.
            Dispatcher.Invoke(() => webBrowser.Source = new Uri(Context.BimKeyUri));
        }
    }

    private async void WebView_NavigationStarting(object? sender, Microsoft.Web.WebView2.Core.CoreWebView2NavigationStartingEventArgs e)
    {
        if (e.Uri.EndsWith(CallbackUrl))
        {
            // Cancelling keeps the browser on the current page. The callback URL is only a signal,
            // not a page to load.
            e.Cancel = true;
            await UpdateBimKeys();
        }
        else
        {
            // IsLoading is set for every real navigation and cleared again in NavigationCompleted.
            Context.IsLoading = true;
        }
    }

    private void WebView_NavigationCompleted(object? sender, Microsoft.Web.WebView2.Core.CoreWebView2NavigationCompletedEventArgs e)
    {
        Context.IsLoading = false;
    }

    /// <summary>
    /// As an async void event handler, any exception would otherwise escape unobserved, so it is
    /// caught and logged here.
    /// </summary>
    private async void HandleObjectSelected(object? sender, ObjectSelectedEventArgs e)
    {
        try
        {
            // Update Selected Entities.
            Context.SelectedEntities = await BIMElements.BIMElement.CreateManyAsync(e.SelectedObjects, _zenretiaService);
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Error handling ObjectSelected.");
        }
    }

    private void SelectedElementChanged(object? sender, BIMElements.AbstractBIMElement? e)
    {
        if (e != null)
        {
            // A single selected element becomes a one-item list. A null selection gives an empty
            // sequence, so UpdateBimKeys then writes to nothing.
            Context.SelectedElements = [e];
        }
        else
        {
            Context.SelectedElements = Enumerable.Empty<BIMElements.AbstractBIMElement>();
        }
    }

    private async Task UpdateBimKeys()
    {
        try
        {
            var bimKey = await _zenretiaService.GetCurrentBIMKeyAsync();
            _logger.Debug("Storing BIM-Key: {bimKey}", bimKey);
            
            // Elements are updated one after another. If one fails, the remaining elements are
            // skipped, no success message appears, and the error is logged below.
            foreach (var element in Context.SelectedElements)
            {
                await element.UpdateBimKeyAsync(bimKey, true);
            }

            _logger.Debug("Successful.");
            // The {count} placeholder gets the number of updated elements; for example, three
            // selected elements give "3".
            Context.WriteDbdApiMessage(UI.Resources.BrowseDialogResources.SuccessfullySavedBimKey
                .Replace("{count}", $"{Context.SelectedElements.Count()}"));
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Error updating BIM-Key.");
        }
    }

    public void Dispose()
    {
        webBrowser.Dispose();
    }
}
