/*
 * Holds the state of an import into a Civil document and tells bound views through PropertyChanged
 * whenever a property is replaced. The constructor loads the settings database, its list of states
 * and the drawing's style, layer and hatch-pattern names. Assigning AllOkstraObjects sorts the
 * given objects by exact runtime type into per-kind candidate lists, and each of those lists
 * raises its own change event. The …ToImport selections are consumed by import steps such as
 * ImportHatches and ImportLines. Choosing SelectedState loads that state's setting rows, which
 * GetFachData then queries.
 */
using Acad = Autodesk.AutoCAD.DatabaseServices;
using Oklabi.NET.Wrapper;
using static Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.OklabiHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using System.Collections.ObjectModel;
using OKSTRA.Model.SettingsDataBase;
using OKSTRA.Model.Properties;

namespace OKSTRA.Model.Import
{
    public class ImportModel : INotifyPropertyChanged
    {
        private ImportService _importService;

        /// <summary>
        /// The complete object set to classify. Only its setter writes the per-kind lists below, so
        /// those lists match it only as long as nobody assigns them directly.
        /// </summary>
        private HashSet<OkstraObject> _allOkstraObjects;
        private List<allgemeines_Punktobjekt> _allPointObjects;
        private List<Baum> _allTreeObjects;
        /// <summary>
        /// Each All… list holds candidates of one kind, while the matching …ToImport list holds the
        /// ImportObject selections. ImportHatches and ImportLines read only the selections and skip
        /// items whose IsChecked is false.
        /// </summary>
        private List<ImportObject> _PointsToImport;

        private List<allgemeines_Linienobjekt> _allLineObjects;
        private List<ImportObject> _LinesToImport;

        private List<allgemeines_Flaechenobjekt> _allHatcheObjects;
        private List<ImportObject> _hatchesToImport;

        private List<DGM> _allSurfaceObjects;
        private List<ImportObject> _surfacesToImport;

        private List<Beschriftung> _allTextObjects;
        private List<ImportObject> _textToImport;

        private List<Achse> _allAlignmentObjects;
        /// <summary>
        /// The alignment, corridor and SE selections are ObservableCollections, so adding or
        /// removing single items notifies bound views. The List-based selections notify only when
        /// the whole list is replaced through its setter.
        /// </summary>
        private ObservableCollection<ImportObject> _AlignmentsToImport;

        /// <summary>
        /// Both are filtered subsets of _allAlignmentObjects. They are recomputed only when
        /// AllOkstraObjects is assigned, not when AllAlignmentObjects is set on its own.
        /// </summary>
        private List<Achse> _allAlignmentWithCorridor;
        private ObservableCollection<ImportObject> _CorridorToImport;

        private List<Achse> _allAlignmentWithSE;
        private ObservableCollection<ImportObject> _SEToImport;

        private List<Boeschung> _allEmbankmentObjects;
        private List<ImportObject> _embankmentToImport;

        private string _importPath;
        private List<StateData> _states;
        private StateData _selectedState;

        public ImportService importService
        {
            get => _importService;
            set
            {
                _importService = value;
                NotifyPropertyChanged("importService");
            }
        }

        public HashSet<OkstraObject> AllOkstraObjects
        {
            get => _allOkstraObjects;
            set
            {
                _allOkstraObjects = value;
                NotifyPropertyChanged("AllOkstraObjects");
                // Matching uses GetType() == typeof, so an object whose type derives from one of
                // these types lands in none of the lists, and objects of unlisted types are
                // ignored. Each assignment goes through its property setter and raises its own
                // PropertyChanged. Replacing AllOkstraObjects rebuilds every candidate list but
                // leaves the …ToImport selections untouched.
                AllPointObjects = AllOkstraObjects.Where(o => o.GetType() == typeof(allgemeines_Punktobjekt)).Select(l => (allgemeines_Punktobjekt)l).ToList();
                AllLineObjects = AllOkstraObjects.Where(o => o.GetType() == typeof(allgemeines_Linienobjekt)).Select(l => (allgemeines_Linienobjekt)l).ToList();
                AllHatcheObjects = AllOkstraObjects.Where(o => o.GetType() == typeof(allgemeines_Flaechenobjekt)).Select(l => (allgemeines_Flaechenobjekt)l).ToList();
                AllSurfaceObjects = AllOkstraObjects.Where(o => o.GetType() == typeof(DGM)).Select(l => (DGM)l).ToList();
                AllTextObjects = AllOkstraObjects.Where(o => o.GetType() == typeof(Beschriftung)).Select(l => (Beschriftung)l).ToList();
                AllAlignmentObjects = AllOkstraObjects.Where(o => o.GetType() == typeof(Achse)).Select(l => (Achse)l).ToList();
                // This must run after AllAlignmentObjects is assigned, because both alignment
                // filters read it. An alignment counts as a corridor candidate only with two or
                // more hat_Querprofil entries: a count of 1 is excluded and a count of 2 is
                // included.
                AllAlignmentWithCorridor = AllAlignmentObjects.Where(a => a.hat_Querprofil.Count > 1).ToList();
                // An alignment qualifies here when it has a hat_Deckenbuch and at least one of its
                // hat_verallg_Spur entries has a non-null hat_Querneigungsband. An empty Spur list
                // makes Any return false, so that alignment is left out.
                AllAlignmentWithSE = AllAlignmentObjects.Where(a => a.hat_Deckenbuch is not null && a.hat_Deckenbuch.hat_verallg_Spur.Any(s => s.hat_Querneigungsband is not null)).ToList();
                AllEmbankmentObjects = AllOkstraObjects.Where(o => o.GetType() == typeof(Oklabi.NET.Wrapper.Boeschung)).Select(l => (Oklabi.NET.Wrapper.Boeschung)l).ToList();
                AllTreeObjects = AllOkstraObjects.Where(o => o.GetType() == typeof(Baum)).Select(l => (Baum)l).ToList();
            }
        }
        public List<allgemeines_Punktobjekt> AllPointObjects
        {
            get => _allPointObjects;
            set
            {
                _allPointObjects = value;
                NotifyPropertyChanged("AllPointObjects");
            }
        }
        public List<Baum> AllTreeObjects
        {
            get => _allTreeObjects;
            set
            {
                _allTreeObjects = value;
                NotifyPropertyChanged("AllTreeObjects");
            }
        }
        public List<ImportObject> PointsToImport
        {
            get => _PointsToImport;
            set
            {
                _PointsToImport = value;
                NotifyPropertyChanged("PointsToImport");
            }
        }

        public List<allgemeines_Linienobjekt> AllLineObjects
        {
            get => _allLineObjects;
            set
            {
                _allLineObjects = value;
                NotifyPropertyChanged("AllLineObjects");
            }
        }
        public List<ImportObject> LinesToImport
        {
            get => _LinesToImport;
            set
            {
                _LinesToImport = value;
                NotifyPropertyChanged("LinesToImport");
            }
        }

        public List<allgemeines_Flaechenobjekt> AllHatcheObjects
        {
            get => _allHatcheObjects;
            set
            {
                _allHatcheObjects = value;
                NotifyPropertyChanged("AllHatcheObjects");
            }
        }
        public List<ImportObject> HatchesToImport
        {
            get => _hatchesToImport;
            set
            {
                _hatchesToImport = value;
                NotifyPropertyChanged("HatchesToImport");
            }
        }

        public List<DGM> AllSurfaceObjects
        {
            get => _allSurfaceObjects;
            set
            {
                _allSurfaceObjects = value;
                NotifyPropertyChanged("AllSurfaceObjects");
            }
        }
        public List<ImportObject> SurfacesToImport
        {
            get => _surfacesToImport;
            set
            {
                _surfacesToImport = value;
                NotifyPropertyChanged("SurfacesToImport");
            }
        }

        public List<Beschriftung> AllTextObjects
        {
            get => _allTextObjects;
            set
            {
                _allTextObjects = value;
                NotifyPropertyChanged("AllTextObjects");
            }
        }
        public List<ImportObject> TextToImport
        {
            get => _textToImport;
            set
            {
                _textToImport = value;
                NotifyPropertyChanged("TextToImport");
            }
        }

        public List<Achse> AllAlignmentObjects
        {
            get => _allAlignmentObjects;
            set
            {
                _allAlignmentObjects = value;
                NotifyPropertyChanged("AllAlignmentObjects");
            }
        }
        public ObservableCollection<ImportObject> AlignmentToImport
        {
            get => _AlignmentsToImport;
            set
            {
                _AlignmentsToImport = value;
                NotifyPropertyChanged("AlignmentToImport");
            }
        }

        public List<Achse> AllAlignmentWithCorridor
        {
            get => _allAlignmentWithCorridor;
            set
            {
                _allAlignmentWithCorridor = value;
                NotifyPropertyChanged("AllAlignmentWithCorridor");
            }
        }
        public ObservableCollection<ImportObject> CorridorToImport
        {
            get => _CorridorToImport;
            set
            {
                _CorridorToImport = value;
                NotifyPropertyChanged("CorridorToImport");
            }
        }

        public List<Achse> AllAlignmentWithSE
        {
            get => _allAlignmentWithSE;
            set
            {
                _allAlignmentWithSE = value;
                NotifyPropertyChanged("AllAlignmentWithSE");
            }
        }
        public ObservableCollection<ImportObject> SEToImport
        {
            get => _SEToImport;
            set
            {
                _SEToImport = value;
                NotifyPropertyChanged("SEToImport");
            }
        }

        public List<Boeschung> AllEmbankmentObjects
        {
            get => _allEmbankmentObjects;
            set
            {
                _allEmbankmentObjects = value;
                NotifyPropertyChanged("AllEmbankmentObjects");
            }
        }

        public List<ImportObject> EmbankmentToImport
        {
            get => _embankmentToImport;
            set
            {
                _embankmentToImport = value;
                NotifyPropertyChanged("EmbankmentToImport");
            }
        }

        public string ImportPath
        {
            get => _importPath;
            set
            {
                _importPath = value;
                NotifyPropertyChanged("ImportPath");
            }
        }

        public List<StateData> States
        {
            get => _states;
            set
            {
                _states = value;
                NotifyPropertyChanged("States");
            }
        }

        public StateData SelectedState
        {
            get => _selectedState;
            set
            {
                _selectedState = value;
                NotifyPropertyChanged("SelectedState");
                // Observers hear of the change before the rows are loaded. Only FachData rows
                // whose StateDataId equals the new state's Id are handed to UpdateData; for
                // example, a state with Id 3 gets just the rows tagged 3. Without a settings
                // database nothing is loaded.
                if (_SettingsDataBase != null)
                {
                    SelectedState.UpdateData(_SettingsDataBase.FachData.Where(f => f.StateDataId == SelectedState.Id).ToList());
                }
            }
        }

        public CivilDocument civilDocument { get; set; }
        /// <summary>
        /// Assigned only in the constructor. SelectedState and GetFachData both check it for null
        /// before using it.
        /// </summary>
        private SettingsContext _SettingsDataBase { get; set; }

        /// <summary>
        /// Each style map is keyed by the ObjectId of a style in the drawing, with the style's name
        /// as the value. The constructor fills them from the document passed in, while TextStyles,
        /// HatchPatterns and AllLayers are read without that document.
        /// </summary>
        public Dictionary<Acad.ObjectId, string> PointStyles { get; set; }
        public Dictionary<Acad.ObjectId, string> PointLabelsStyles { get; set; }
        public Dictionary<Acad.ObjectId, string> AlignmentStyles { get; set; }
        public Dictionary<Acad.ObjectId, string> AlignmentLabelStyles { get; set; }
        public Dictionary<Acad.ObjectId, string> ProfileStyles { get; set; }
        public Dictionary<Acad.ObjectId, string> SurfaceStyles { get; set; }
        public Dictionary<Acad.ObjectId, string> TextStyles { get; set; }
        public Dictionary<Acad.ObjectId, string> AllLayers { get; set; }
        public List<string> HatchPatterns { get; set; }

        public ImportModel(CivilDocument Document)
        {
            // The database location comes from the stored DirectoryDB setting. States is read from
            // it at once, in the order GetSortedStatesData yields, so the state list exists before
            // any state is chosen.
            _SettingsDataBase = SettingsHelper.GetDataBase(Settings.Default.DirectoryDB, false);
            States = _SettingsDataBase.GetSortedStatesData().ToList();
            this.civilDocument = Document;
            PointStyles = PointsHelper.GetPointStyleNames(Document);
            PointLabelsStyles = PointsHelper.GetPointLaybelStyleNames(Document);
            AlignmentStyles = AlignmentHelper.GetAlignmentStyles(Document);
            AlignmentLabelStyles = AlignmentHelper.GetAlignmentlabelStyles(Document);
            ProfileStyles = AlignmentHelper.GetProfileStyles(Document);
            HatchPatterns = HatchesHelper.GetHatchPatterns();
            SurfaceStyles = DGMHelper.GetDGMStyles(Document);
            TextStyles = TextHelper.GetTextStyles();
            AllLayers = DrawingHelper.GetLayerIDS();
            // The selection lists start empty here.
            PointsToImport = new List<ImportObject>();
            // The Execute methods iterate these lists directly. Starting them empty means an
            // import with nothing chosen draws nothing, instead of throwing on a null list.
            LinesToImport = new List<ImportObject>();
            HatchesToImport = new List<ImportObject>();
            SurfacesToImport = new List<ImportObject>();
            TextToImport = new List<ImportObject>();
            AlignmentToImport = new ObservableCollection<ImportObject>();
            CorridorToImport = new ObservableCollection<ImportObject>();
            SEToImport = new ObservableCollection<ImportObject>();
            EmbankmentToImport = new List<ImportObject>();
        }

        /// <summary>
        /// A new SettingData is returned instead of null when the key is null or empty, there is no
        /// settings database, or no state is chosen, so these three cases never yield null.
        /// Otherwise the selected state performs the lookup by fachbed and type.
        /// </summary>
        public SettingData GetFachData(FachDataType type, string fachbed)
        {
            if (string.IsNullOrEmpty(fachbed) ||_SettingsDataBase == null || SelectedState == null)
            {
                return new SettingData();
            }
            return SelectedState.GetSettingDataByFach(fachbed, type);
        }

        // The event
        public event PropertyChangedEventHandler PropertyChanged;

        // This method is called by the Set accessor of each property.
        // The CallerMemberName attribute that is applied to the optional propertyName
        // parameter causes the property name of the caller to be substituted as an argument.
        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            // With no subscribers the event field is null, so raising the event is skipped. Every
            // setter in this class passes its property name explicitly, so none of them relies on
            // the CallerMemberName default.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
