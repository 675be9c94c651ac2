/*
 * Keeps the state of a browse panel in step with the current selection of BIM elements. Each new
 * selection produces a status text in DbdApiMessage and starts a background request to
 * ZENRETIAService that stores the page URI to show in BimKeyUri. If every selected element has the
 * same DinspecType, the last one is browsed: by its BIM key when it has one, otherwise by its
 * DINSPEC feature set or by its name. An empty or mixed selection shows the home page instead. The
 * lookups run through Task.Run, so BimKeyUri is written and PropertyChanged is raised on a worker
 * thread once each request finishes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ZENRETIA.ForAutoCAD.AutoCADApi;
using ZENRETIA.ForAutoCAD.AutoCADApi.BIMElements;
using ZENRETIA.ForAutoCAD.WebApi;
using NLog;

namespace ZENRETIA.ForAutoCAD.UI.ViewModels;

public class BrowseViewModel : INotifyPropertyChanged
{
    private readonly ZENRETIAService _zenretiaService;
    private readonly ILogger _logger;

    private string _bimKeyUri;
    public string BimKeyUri
    {
        get => _bimKeyUri;
        set
        {
            _bimKeyUri = value;
            NotifyPropertyChanged();
        }
    }

    private string _dbdApiMessage;
    public string DbdApiMessage
    {
        get => _dbdApiMessage;
        set
        {
            _dbdApiMessage = value;
            NotifyPropertyChanged();
        }
    }

    private bool isLoading;
    public bool IsLoading
    {
        get => isLoading;
        set
        {
            // Raises PropertyChanged only when the value changes, so assigning the same value
            // again is silent.
            if (isLoading != value)
            {
                isLoading = value;
                NotifyPropertyChanged();
            }
        }
    }
   
    private IEnumerable<BIMElement> _selectedEntities;
    public IEnumerable<BIMElement> SelectedEntities
    {
        get => _selectedEntities;
        set
        {
            _selectedEntities = value;
            NotifyPropertyChanged();

            // Assigning entities also runs the SelectedElements setter below, which starts a
            // lookup.
            SelectedElements = value;
        }
    }

    private IEnumerable<AbstractBIMElement> _selectedElements;
    public IEnumerable<AbstractBIMElement> SelectedElements
    {
        get => _selectedElements;
        set
        {
            _selectedElements = value;

            // An empty selection skips this block and falls through to the home-page branch.
            if (_selectedElements.Any())
            {
                // For example, two walls with the same DinspecType give one distinct value and the
                // last wall is browsed, while a wall and a door give two values and lead to the
                // home page.
                if (_selectedElements
                    .Select(e => e.DinspecType)
                    .Distinct()
                    .Count() == 1)
                {
                    var lastSelected = _selectedElements.Last();
                    var bimKey = lastSelected.BIMKey;

                    if (string.IsNullOrEmpty(bimKey))
                    {
                        // The message shows the name of the last selected element.
                        DbdApiMessage = $"Gewähltes Objekt: {lastSelected.Name} (keine BIM-Daten angehängt)";
                        // The task is started and not awaited, so the setter returns at once. If
                        // the selection changes quickly, whichever request finishes last sets
                        // BimKeyUri.
                        Task.Run(() => BrowseBimType(lastSelected));
                    }
                    else
                    {
                        DbdApiMessage = $"Gewähltes Objekt: {lastSelected.Name}";
                        Task.Run(() => BrowseBimData(bimKey));
                    }
                    
                    // Returning here keeps the home-page branch below from also running.
                    return;
                }
            }

            {
                // Reached when the selection is empty or mixes several DinspecType values.
                DbdApiMessage = "Kein Objekt gewählt.";
                Task.Run(BrowseHome);
            }
        }
    }

    #region Constructor

    public BrowseViewModel(ZENRETIAService zenretiaService, ILogger logger)
    {
        _zenretiaService = zenretiaService;
        _logger = logger;
    }

    #endregion

    private async Task BrowseBimData(string bimKey)
    {
        try
        {
            // An empty key falls back to the home page. This can happen when BrowseBimType passes
            // on a key returned by SetDINSPECFeaturesAsync.
            BimKeyUri = string.IsNullOrEmpty(bimKey)
                ? await _zenretiaService.PresetGuiHomeAsync()
                : await _zenretiaService.PresetGuiBIMKeyAsync(bimKey);
        }
        catch (Exception e)
        {
            _logger.Error(e, "Error browsing BIM Data");
        }
    }

    private async Task BrowseHome()
    {
        try
        {
            BimKeyUri = await _zenretiaService.PresetGuiHomeAsync();
        }
        catch (Exception e)
        {
            _logger.Error(e, "Error browsing Home");
        }
    }

    private async Task BrowseBimType(AbstractBIMElement entity)
    {
        if (entity is BIMElement bimElement)
        {
            // The feature set is read from the drawing object identified by the element's
            // ObjectId.
            var featureSet = DINSPECFeatures.GetDINSPECFeatureSet(bimElement.ObjectId);
            try
            {
                if (featureSet is not null)
                {
                    // The service stores the features and returns a key, which is then browsed in
                    // the same way as a stored BIM key.
                    var guidKey = await _zenretiaService.SetDINSPECFeaturesAsync(featureSet, null);
                    await BrowseBimData(guidKey);
                    return;
                }

                // With no feature set, the page becomes a search for the element's name.
                BimKeyUri = await _zenretiaService.PresetGuiSearchAsync(entity.Name);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Error browsing BIM Type");
            }
        }
        else
        {
            // Elements that are not BIMElement have no ObjectId to read features from, so they are
            // searched by name directly.
            var url = await _zenretiaService.PresetGuiSearchAsync(entity.Name);
            BimKeyUri = url;
        }
    }

    /// <summary>
    /// Lets other code replace the status text that the selection logic has set.
    /// </summary>
    public void WriteDbdApiMessage(string message)
    {
        DbdApiMessage = message;
    }

    #region Interface INotifyPropertyChanged

    public event PropertyChangedEventHandler PropertyChanged;

    private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion
}
