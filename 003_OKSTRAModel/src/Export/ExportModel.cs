/*
 * Backs the export dialog. It opens the settings database, keeps the chosen state in user
 * settings, loads the OKSTRA key tables and collects the drawing objects to export. The
 * constructor runs in a fixed order: DBdirectory opens the database and picks a state, then the
 * version, export path, key tables and drawing data follow, with a progress meter and wait cursor
 * around the work. Selecting a state saves its name, loads that state's Fach data and pushes it
 * into whichever object lists are set. Setters raise PropertyChanged so a bound view refreshes.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Oklabi.NET;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.Export;
using OKSTRA.Model.Properties;
using OKSTRA.Model.SettingsDataBase;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace OKSTRA.Model.Export
{
    /// <summary>
    /// Setters with a backing field raise PropertyChanged on every assignment, with no check that
    /// the value changed. Plain auto-properties raise nothing, so a view does not see a later
    /// replacement of them.
    /// </summary>
    public class ExportModel : INotifyPropertyChanged
    {
        #region Properties

        #region Points
        /// <summary>
        /// The ...ToExport lists hold what the constructor read from the drawing. The matching
        /// ...Objects lists are not filled in this class, and UpdateStateContent only refreshes the
        /// ones that are non-null.
        /// </summary>
        public List<ExportablePoint> PointsToExport { get; set; }
        private List<ExportableObject> _PointsObjects;
        public List<ExportableObject> PointsObjects
        {
            get
            {
                return _PointsObjects;
            }
            set
            {
                _PointsObjects = value;
                NotifyPropertyChanged("PointsObjects");
            }
        }
        #endregion Points

        #region Lines
        public List<ExportableLine> LinesToExport { get; set; }
        private List<ExportableObject> _LinesObjects;
        public List<ExportableObject> LinesObjects
        {
            get
            {
                return _LinesObjects;
            }
            set
            {
                _LinesObjects = value;
                NotifyPropertyChanged("LinesObjects");
            }
        }
        #endregion Lines

        #region Hatches
        public List<ExportableHatch> HatchesToExport { get; set; }
        private List<ExportableObject> _hatchesObjects;
        public List<ExportableObject> HatchesObjects
        {
            get
            {
                return _hatchesObjects;
            }
            set
            {
                _hatchesObjects = value;
                NotifyPropertyChanged("HatchesObjects");
            }
        }
        #endregion Hatches

        #region Texts
        public List<ExportableText> TextsToExport { get; set; }
        private List<ExportableObject> _textsObjects;
        public List<ExportableObject> TextsObjects
        {
            get
            {
                return _textsObjects;
            }
            set
            {
                _textsObjects = value;
                NotifyPropertyChanged("TextsObjects");
            }
        }
        #endregion Texts

        #region DGM
        public IEnumerable<ExportableDGM> DGMToExport { get; set; }

        private List<ExportableObject> _DGMObjects;
        public List<ExportableObject> DGMObjects
        {
            get
            {
                return _DGMObjects;
            }
            set
            {
                _DGMObjects = value;
                NotifyPropertyChanged("DGMObjects");
            }
        }
        #endregion DGM

        #region Trassen
        public List<ExportableAlignment> AlignmentToExport { get; set; }

        private List<ExportableObject> _AlignmentObjects;
        public List<ExportableObject> AlignmentObjects
        {
            get
            {
                return _AlignmentObjects;
            }
            set
            {
                _AlignmentObjects = value;
                NotifyPropertyChanged("AlignmentObjects");
            }
        }
        #endregion Trassen

        #region Corridor
        public List<ExportableCorridor> CorridorToExport { get; set; }

        private List<ExportableObject> _CorridorObjects;
        public List<ExportableObject> CorridorObjects
        {
            get
            {
                return _CorridorObjects;
            }
            set
            {
                _CorridorObjects = value;
                NotifyPropertyChanged("CorridorObjects");
            }
        }
        #endregion Corridor

        #region SE
        public List<ExportableSuperelevation> SEToExport { get; set; }

        private List<ExportableObject> _SEObjects;
        public List<ExportableObject> SEObjects
        {
            get
            {
                return _SEObjects;
            }
            set
            {
                _SEObjects = value;
                NotifyPropertyChanged("SEObjects");
            }
        }
        #endregion SE

        #region Embankment
        public List<ExportableEmbankment> EmbankmentToExport { get; set; }

        private List<ExportableObject> _EmbankmentObjects;
        public List<ExportableObject> EmbankmentObjects
        {
            get
            {
                return _EmbankmentObjects;
            }
            set
            {
                _EmbankmentObjects = value;
                NotifyPropertyChanged("EmbankmentObjects");
            }
        }
        #endregion Embankment

        #region OkstraDGMTypes
        /// <summary>
        /// Each key table is kept twice: the dictionary as returned by the wrapper, and a
        /// ...Collection of "value;key" strings for display.
        /// </summary>
        private Dictionary<string, string> _OkstraDGMType;
        public Dictionary<string, string> OkstraDGMTypes
        {
            get
            {
                return _OkstraDGMType;
            }
            set
            {
                _OkstraDGMType = value;
                NotifyPropertyChanged("OkstraDGMTypes");
            }
        }
        public IEnumerable<string> OkstraDGMTypesCollection { get; set; }
        #endregion OkstraDGMTypes

        #region OkstraAlignmentTypes
        private Dictionary<string, string> _OkstraAlignmentTypes;
        public Dictionary<string, string> OkstraAlignmentTypes
        {
            get
            {
                return _OkstraAlignmentTypes;
            }
            set
            {
                _OkstraAlignmentTypes = value;
                NotifyPropertyChanged("OkstraAlignmentTypes");
            }
        }
        public IEnumerable<string> OkstraAlignmentTypesCollection { get; set; }
        #endregion OkstraAlignmentTypes

        #region OkstraProfileTypes
        private Dictionary<string, string> _OkstraProfileTypes;
        public Dictionary<string, string> OkstraProfileTypes
        {
            get
            {
                return _OkstraProfileTypes;
            }
            set
            {
                _OkstraProfileTypes = value;
                NotifyPropertyChanged("OkstraProfileTypes");
            }
        }
        public IEnumerable<string> OkstraProfileTypesCollection { get; set; }
        #endregion OkstraProfileTypes

        #region OkstraNetzTypes
        private Dictionary<string, string> _OkstraNetzTypes;
        public Dictionary<string, string> OkstraNetzTypes
        {
            get
            {
                return _OkstraNetzTypes;
            }
            set
            {
                _OkstraNetzTypes = value;
                NotifyPropertyChanged("OkstraNetzTypes");
            }
        }
        public IEnumerable<string> OkstraNetzCollection { get; set; }
        #endregion OkstraNetzTypes

        #region OkstraStreetCatgry
        private Dictionary<string, string> _OkstraStreetCatgry;
        public Dictionary<string, string> OkstraStreetCatgry
        {
            get
            {
                return _OkstraStreetCatgry;
            }
            set
            {
                _OkstraStreetCatgry = value;
                NotifyPropertyChanged("OkstraStreetCatgry");
            }
        }
        public IEnumerable<string> StreetCatgryCollection { get; set; }
        #endregion OkstraStreetCatgry

        #region CrossSectionTyps
        private Dictionary<string, string> _CrossSectionTyps;
        public Dictionary<string, string> CrossSectionTyps
        {
            get
            {
                return _CrossSectionTyps;
            }
            set
            {
                _CrossSectionTyps = value;
                NotifyPropertyChanged("CrossSectionTyps");
            }
        }
        public IEnumerable<string> CrossSectionTypsCollection { get; set; }
        #endregion CrossSectionTyps

        #region SpurTyps
        private Dictionary<string, string> _SpurTyps;
        public Dictionary<string, string> SpurTyps
        {
            get
            {
                return _SpurTyps;
            }
            set
            {
                _SpurTyps = value;
                NotifyPropertyChanged("SpurTyps");
            }
        }
        public IEnumerable<string> SpurTypsCollection { get; set; }
        #endregion SpurTyps

        #region OkstraBoeschungTypen
        private Dictionary<string, string> _OkstraEmbankmentType;
        public Dictionary<string, string> OkstraEmbankmentTypes
        {
            get
            {
                return _OkstraEmbankmentType;
            }
            set
            {
                _OkstraEmbankmentType = value;
                NotifyPropertyChanged("OkstraEmbankmentTypes");
            }
        }
        public IEnumerable<string> OkstraEmbankmentTypesCollection { get; set; }
        #endregion OkstraBoeschungTypen

        #region OkstraVersion

        /// <summary>
        /// Set once in the constructor and passed to every key table lookup, so assigning another
        /// version later does not reload the tables.
        /// </summary>
        private Oklabi_NET.Version _OkstraVersion;
        public Oklabi_NET.Version SelectedOkstraVersion
        {
            get
            {
                return _OkstraVersion;
            }
            set
            {
                _OkstraVersion = value;
                NotifyPropertyChanged("SelectedOkstraVersion");
            }
        }
        #endregion OkstraVersion

        #region OkstraPath
        /// <summary>
        /// Set in the constructor to the drawing's folder and file name, without extension,
        /// followed by _okstra.xml.
        /// </summary>
        public string _ExportPath;
        public string ExportPath
        {
            get
            {
                return _ExportPath;
            }
            set
            {
                _ExportPath = value;
                NotifyPropertyChanged("ExportPath");
            }
        }
        #endregion OkstraPath

        #region progressMeter

        /// <summary>
        /// Created and used only during the constructor, which stops and disposes it after the last
        /// kind of drawing data is read.
        /// </summary>
        public ProgressMeter _progressMeter;
        #endregion progressMeter

        #region OkstraSymbol
        /// <summary>
        /// Symbol extents shown in the dialog. They are loaded from the settings wl, wr, hu and hd,
        /// and only SaveSymbol writes them back.
        /// </summary>
        public OkstraSymbol _pointSymbol;
        public OkstraSymbol PointSymbol
        {
            get
            {
                return _pointSymbol;
            }
            set
            {
                _pointSymbol = value;
                NotifyPropertyChanged("PointSymbol");
            }
        }
        #endregion OkstraSymbol

        #region DBdirectory

        /// <summary>
        /// Assigning a path opens the settings database there, rebuilds States and resolves
        /// SelectedState again; the getter then returns the assigned value.
        /// </summary>
        private string _dBdirectory;
        public string DBdirectory
        {
            get { return _dBdirectory; }
            set
            {
                // Replaces the shared context first, because rebuilding States and the
                // SelectedState setter below both read from it.
                _SettingsDataBase = SettingsHelper.GetDataBase(value, false);
                // This value is temporary: the field is set to the assigned path once the state is
                // resolved.
                _dBdirectory = Path.GetDirectoryName(_SettingsDataBase.DbPath);
                States = _SettingsDataBase.GetSortedStatesData().ToList();
                // On first load, fall back to the state saved in settings, or to the first state
                // when nothing is saved or the saved name is missing.
                if (SelectedState == null)
                {
                    SelectedState = (string.IsNullOrEmpty(Settings.Default.SelectedDb) ? States.FirstOrDefault() : States.FirstOrDefault(s => s.Name == Settings.Default.SelectedDb)) ?? States.FirstOrDefault();
                }
                else
                {
                    // The state list is rebuilt, so the previous selection is looked up again by
                    // name to pick the instance from the new list; the first state is taken if that
                    // name is gone.
                    SelectedState = States.FirstOrDefault(s => s.Name == SelectedState.Name) ?? States.FirstOrDefault();
                }

                _dBdirectory = value;
                // Raised last, after States and SelectedState have already raised their own
                // notifications.
                NotifyPropertyChanged("DBdirectory");
            }
        }

        /// <summary>
        /// Null until DBdirectory is first assigned. The constructor relies on that assignment
        /// coming first when it reads States again.
        /// </summary>
        private SettingsContext _SettingsDataBase { get; set; }
        #endregion DBdirectory

        #region States

        /// <summary>
        /// Sorted state list from the settings database. It is replaced as a whole and never edited
        /// in place here.
        /// </summary>
        private List<StateData> _states;
        public List<StateData> States
        {
            get { return _states; }
            set
            {
                _states = value;
                NotifyPropertyChanged("States");
            }
        }

        /// <summary>
        /// A non-null assignment does several things in order: it notifies, saves the name, loads
        /// the state's Fach data and then refreshes the object lists. Each such assignment writes
        /// settings to disk, including the ones made by DBdirectory and by the constructor.
        /// </summary>
        private StateData _selectedState;
        public StateData SelectedState
        {
            get
            {
                return _selectedState;
            }
            // A null assignment is stored but neither persisted nor loaded, as there is no name.
            set
            {
                _selectedState = value;
                NotifyPropertyChanged("SelectedState");
                if (_selectedState is null)
                {
                    return;
                }
                // Saving by name lets the next session and the DBdirectory setter find the state
                // again in a freshly built list.
                Settings.Default.SelectedDb = _selectedState.Name;
                Settings.Default.Save();
                if (_SettingsDataBase is not null)
                {
                    // Only rows whose StateDataId matches this state are passed. This must run
                    // before UpdateStateContent, which reads SelectedState.FachData. Before a
                    // database is open, the state keeps whatever data it already had.
                    SelectedState.UpdateData(_SettingsDataBase.FachData.Where(f => f.StateDataId == SelectedState.Id).ToList());
                }

                UpdateStateContent();
            }
        }
        #endregion States

        #endregion Properties

        #region EventHandling

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Callers pass the name explicitly. When it is omitted, CallerMemberName fills in the
        /// calling member's name, so a call from a property setter yields that property's name.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion EventHandling

        #region Constructor

        /// <summary>
        /// Loads the settings, key tables and drawing data for the export dialog. Any failure is
        /// shown and ends the constructor early, leaving later properties null, so callers must
        /// tolerate null lists.
        /// </summary>
        public ExportModel(CivilDocument civilDoc)
        {
            try
            {
                //Einstellungen laden
                DBdirectory = Settings.Default.DirectoryDB;
                // Reads the states again from the context that the DBdirectory assignment just
                // created; without that assignment _SettingsDataBase would still be null here.
                States = _SettingsDataBase.GetSortedStatesData().ToList();
                // Unlike the DBdirectory setter, this lookup has no first-state fallback. A saved
                // name that is not in the list sets SelectedState to null, which the setter stores
                // without saving or loading data, and the drawing helpers below then receive null.
                SelectedState = string.IsNullOrEmpty(Settings.Default.SelectedDb) ? States.FirstOrDefault() : States.FirstOrDefault(s => s.Name == Settings.Default.SelectedDb);
                // Argument order matches the OkstraSymbol constructor: left width, right width,
                // height above, height down.
                PointSymbol = new(Settings.Default.wl, Settings.Default.wr, Settings.Default.hu, Settings.Default.hd);

                // The wait cursor is reset in finally, so it returns to the arrow both on success
                // and on any caught failure.
                Mouse.OverrideCursor = Cursors.Wait;

                _progressMeter = new ProgressMeter();

                //OkstraVersion einstellen
                SelectedOkstraVersion = Oklabi.NET.Wrapper.OkstraVersion.Parse("2.021");

                //Exportpath einstellen
                ExportPath = Path.ChangeExtension(GetFileName(), ".xml");

                // The meter advances at the start, once after the key tables, and once after each
                // kind of drawing data.
                _progressMeter.SetLimit(10);
                _progressMeter.Start("Reading C3D Data");
                _progressMeter.MeterProgress();

                //OkstraDGMTypes
                OkstraDGMTypes = Oklabi.NET.Wrapper.Schluesseltabelle.GetTable("Art_DGM", SelectedOkstraVersion);
                // Each entry becomes "value;key"; for example, key K with value Text gives
                // "Text;K", so the list sorts by the value text. OrderBy follows ToList and is
                // deferred, so each enumeration sorts again with the default culture-aware
                // comparison.
                OkstraDGMTypesCollection = OkstraDGMTypes.Select(t => t.Value + ";" + t.Key).ToList().OrderBy(t => t);
                //OkstraAlignmentTypes
                OkstraAlignmentTypes = Oklabi.NET.Wrapper.Schluesseltabelle.GetTable("Art_Achse", SelectedOkstraVersion);
                OkstraAlignmentTypesCollection = OkstraAlignmentTypes.Select(t => t.Value + ";" + t.Key).ToList().OrderBy(t => t);
                //OkstraProfileTypes
                OkstraProfileTypes = Oklabi.NET.Wrapper.Schluesseltabelle.GetTable("Art_Gradiente", SelectedOkstraVersion);
                OkstraProfileTypesCollection = OkstraProfileTypes.Select(t => t.Value + ";" + t.Key).ToList().OrderBy(t => t);
                //OkstraNetzTypes
                OkstraNetzTypes = Oklabi.NET.Wrapper.Schluesseltabelle.GetTable("Netzfunktion_Achse", SelectedOkstraVersion);
                OkstraNetzCollection = OkstraNetzTypes.Select(t => t.Value + ";" + t.Key).ToList().OrderBy(t => t);
                //OkstraStreetCatgry
                OkstraStreetCatgry = Oklabi.NET.Wrapper.Schluesseltabelle.GetTable("Strassenkategorie_RAS_N_RIN", SelectedOkstraVersion);
                StreetCatgryCollection = OkstraStreetCatgry.Select(t => t.Value + ";" + t.Key).ToList().OrderBy(t => t);
                //CrossSectionTyps
                CrossSectionTyps = Oklabi.NET.Wrapper.Schluesseltabelle.GetTable("Art_Profillinie", SelectedOkstraVersion);
                CrossSectionTypsCollection = CrossSectionTyps.Select(t => t.Value + ";" + t.Key).ToList().OrderBy(t => t);
                //SpurTyps
                SpurTyps = Oklabi.NET.Wrapper.Schluesseltabelle.GetTable("Art_verallg_Spur", SelectedOkstraVersion);
                SpurTypsCollection = SpurTyps.Select(t => t.Value + ";" + t.Key).ToList().OrderBy(t => t);
                //OkstraEmbankmentTypes
                OkstraEmbankmentTypes = Oklabi.NET.Wrapper.Schluesseltabelle.GetTable("Art_Boeschung", SelectedOkstraVersion);
                OkstraEmbankmentTypesCollection = OkstraEmbankmentTypes.Select(t => t.Value + ";" + t.Key).ToList().OrderBy(t => t);
                // From here the drawing is read. Points, lines, hatches and texts are read for the
                // selected state; terrain models, alignments and superelevation use the Civil
                // document; corridors and embankments take no argument.
                _progressMeter.MeterProgress();


                //Daten zum Export aus C3D auslesen
                //Punkte
                PointsToExport = PointsHelper.GetPointIds(SelectedState);
                _progressMeter.MeterProgress();
                //Linien
                LinesToExport = LinesHelper.GetLinesIds(SelectedState);
                _progressMeter.MeterProgress();
                //Schraffuren
                HatchesToExport = HatchesHelper.GetHatchIds(SelectedState);
                _progressMeter.MeterProgress();
                //Texte
                TextsToExport = TextHelper.GetTextIds(SelectedState);
                _progressMeter.MeterProgress();
                //DGM
                DGMToExport = DGMHelper.GetDGMS(civilDoc);
                _progressMeter.MeterProgress();
                //Trassen
                AlignmentToExport = AlignmentHelper.GetAlignments(civilDoc);
                _progressMeter.MeterProgress();
                //Achsfahrbahnen
                CorridorToExport = CorridorHelper.GetCorridors();
                _progressMeter.MeterProgress();
                //Querneigungen
                SEToExport = SuperelevationHelper.GetSuperElevationData(civilDoc);
                _progressMeter.MeterProgress();
                //Boeschungen
                EmbankmentToExport = EmbankmentHelper.GetEmbankments();
                _progressMeter.MeterProgress();
                _progressMeter.Stop();
                _progressMeter.Dispose();
            }
            catch (System.Exception ex)
            {
                // The model stays partly initialised.
                OklabiHelper.BundeslandHelper.ShowMessageBox(ex.Message);
                // The message is shown and the caller still receives the object, with no exception
                // passed on.
                return;
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }
        /// <summary>
        /// Re-applies the selected state's Fach data to each point, line, hatch and text object.
        /// Each object gets only the rows of the matching FachDataType together with its own name,
        /// and each list then raises its own notification. Terrain, alignment, corridor,
        /// superelevation and embankment objects are not touched. SelectedState must be non-null,
        /// which its setter ensures by returning early on null.
        /// </summary>
        private void UpdateStateContent()
        {
            if (PointsObjects is not null)
            {
                foreach (ExportableObject point in PointsObjects)
                {
                    // The filter is rebuilt for every object, so with n objects and m rows this
                    // scans the m rows n times.
                    point.UpdateData(SelectedState.FachData.Where(f => f.DataType == OklabiHelper.FachDataType.Point).ToList(), point.Name);
                }
                // The list instance is unchanged, so this explicit notification is what tells a
                // bound view to re-read the items.
                NotifyPropertyChanged("PointsObjects");
            }

            if (LinesObjects is not null)
            {
                foreach (ExportableObject line in LinesObjects)
                {
                    line.UpdateData(SelectedState.FachData.Where(f => f.DataType == OklabiHelper.FachDataType.Line).ToList(), line.Name);
                }
                NotifyPropertyChanged("LinesObjects");
            }

            if (HatchesObjects is not null)
            {
                foreach (ExportableObject hatch in HatchesObjects)
                {
                    hatch.UpdateData(SelectedState.FachData.Where(f => f.DataType == OklabiHelper.FachDataType.Hatch).ToList(), hatch.Name);
                }
                NotifyPropertyChanged("HatchesObjects");
            }

            if (TextsObjects is not null)
            {
                foreach (ExportableObject text in TextsObjects)
                {
                    text.UpdateData(SelectedState.FachData.Where(f => f.DataType == OklabiHelper.FachDataType.Text).ToList(), text.Name);
                }
                NotifyPropertyChanged("TextsObjects");
            }
        }
        #endregion Constructor

        #region GetFilename
        /// <summary>
        /// Builds the default export path from the active drawing: its folder, or My Documents when
        /// the drawing name carries no folder, then the file name without extension and the suffix
        /// _okstra.xml. For Road.dwg in folder X, the result is X, the separator, then
        /// Road_okstra.xml.
        /// </summary>
        private string GetFileName()
        {
            string defaultPdfFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            string folder = Path.GetDirectoryName(doc.Name);
            if (string.IsNullOrEmpty(folder))
            {
                folder = defaultPdfFolder;
            }

            return $"{folder}{Path.DirectorySeparatorChar}{Path.GetFileNameWithoutExtension(doc.Name)}_okstra.xml";
        }

        #endregion GetFilename

        #region SaveSymbol

        /// <summary>
        /// Writes the four symbol extents back to the same settings the constructor read,
        /// HeightAbove to hu and HeightDown to hd, and saves at once. PointSymbol must be non-null;
        /// it stays null if the constructor failed before creating it.
        /// </summary>
        public void SaveSymbol()
        {
            Settings.Default.wl = PointSymbol.WidthLeft;
            Settings.Default.wr = PointSymbol.WidthRight;
            Settings.Default.hu = PointSymbol.HeightAbove;
            Settings.Default.hd = PointSymbol.HeightDown;
            Settings.Default.Save();
        }
        #endregion SaveSymbol
    }
}
