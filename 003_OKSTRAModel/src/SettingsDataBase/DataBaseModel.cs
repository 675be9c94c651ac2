/*
 * Backs a WPF settings view for a settings database, mapping stored per-state point, line, hatch
 * and text entries onto styles, layers and patterns read from the open Civil 3D drawing. The
 * constructor loads the drawing lookups, then setting DBdirectory opens the database, fills States
 * and picks a SelectedState. Each selection change loads that state's records and calls
 * ReadObjects, which rebuilds four DatabaseObject collections and their filtered views. The
 * filter-text properties only refresh those views, and SaveSettings writes every entry back
 * through its DatabaseObject before saving the database context.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.Properties;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using AutoCAD.Extensions.UI.Utilities;

namespace OKSTRA.Model.SettingsDataBase
{
    public class DataBaseModel : INotifyPropertyChanged
    {
        #region View Props

        private string _dBdirectory;

        /// <summary>
        /// Opens the settings database at the given path and reloads the state list. Setting
        /// SelectedState inside this setter also reloads that state's records and rebuilds every
        /// mapping collection.
        /// </summary>
        public string DBdirectory
        {
            get { return _dBdirectory; }
            set
            {
                var db = SettingsHelper.GetDataBase(value, false);
                _SettingsDataBase = db;
                // DbPath is read straight away, so GetDataBase must return a database object here.
                _dBdirectory = Path.GetDirectoryName(_SettingsDataBase.DbPath);
                // States must be filled before SelectedState is chosen below, because both
                // branches search this list.
                States = _SettingsDataBase.GetSortedStatesData().ToList();
                // On first load the state saved in the settings is used, or the first state if
                // none was saved or the saved name no longer exists.
                if (SelectedState == null)
                {
                    SelectedState = (string.IsNullOrEmpty(Settings.Default.SelectedDb) ?
                    States.FirstOrDefault() :
                    States.FirstOrDefault(s => s.Name == Settings.Default.SelectedDb)) ?? States.FirstOrDefault();
                }
                else
                {
                    // The new State list holds new objects, so the current selection is matched
                    // again by name; the first state if that state is missing from this database.
                    SelectedState = States.FirstOrDefault(s => s.Name == this.SelectedState.Name) ?? States.FirstOrDefault();
                }
                this._dBdirectory = value;
                NotifyPropertyChanged();
            }
        }

        private List<StateData> _states;
        public List<StateData> States
        {
            get { return _states; }
            set
            {
                _states = value;
                NotifyPropertyChanged();
            }
        }

        private StateData _selectedState;

        /// <summary>
        /// Raises the change first, then loads this state's records and rebuilds the mapping views.
        /// Setting null skips both steps, and ReadObjects keeps the previous collections in that
        /// case.
        /// </summary>
        public StateData SelectedState
        {
            get { return _selectedState; }
            set
            {
                _selectedState = value;
                NotifyPropertyChanged();
                if (_SettingsDataBase != null && SelectedState != null)
                    SelectedState.UpdateData(_SettingsDataBase.FachData.Where(f => f.StateDataId == SelectedState.Id).ToList());
                ReadObjects();
            }
        }

        private ObservableCollection<DatabaseObject> _pointsMappingObjects;

        public ObservableCollection<DatabaseObject> PointsMappingObjects
        {
            get { return _pointsMappingObjects; }
            set
            {
                _pointsMappingObjects = value;
                NotifyPropertyChanged();
            }
        }

        private ICollectionView _mappingPoints;

        public ICollectionView MappingPoints
        {
            get { return _mappingPoints; }
            set
            {
                _mappingPoints = value;
                NotifyPropertyChanged();
            }
        }

        private string _filterTextPointFach;

        /// <summary>
        /// Raises no PropertyChanged. It re-runs FilterPointFach over the view and does nothing
        /// before ReadObjects has created the view.
        /// </summary>
        public string FilterTextPointFach
        {
            get { return _filterTextPointFach; }
            set
            {
                _filterTextPointFach = value;
                if (MappingPoints != null)
                    MappingPoints.Refresh();
            }
        }

        private ObservableCollection<DatabaseObject> _linesMappingObjects;

        public ObservableCollection<DatabaseObject> LinesMappingObjects
        {
            get { return _linesMappingObjects; }
            set
            {
                _linesMappingObjects = value;
                NotifyPropertyChanged();
            }
        }

        private ICollectionView _mappingLines;

        public ICollectionView MappingLines
        {
            get { return _mappingLines; }
            set
            {
                _mappingLines = value;
                NotifyPropertyChanged();
            }
        }

        private string _filterTextLineFach;

        /// <summary>
        /// Same as FilterTextPointFach, but for the line view and FilterLineFach.
        /// </summary>
        public string FilterTextLineFach
        {
            get { return _filterTextLineFach; }
            set
            {
                _filterTextLineFach = value;
                if (MappingLines != null)
                    MappingLines.Refresh();
            }
        }


        private ObservableCollection<DatabaseObject> _hatchesMappingObjects;

        public ObservableCollection<DatabaseObject> HatchesMappingObjects
        {
            get { return _hatchesMappingObjects; }
            set
            {
                _hatchesMappingObjects = value;
                NotifyPropertyChanged();
            }
        }

        private ICollectionView _mappingHatches;

        public ICollectionView MappingHatches
        {
            get { return _mappingHatches; }
            set
            {
                _mappingHatches = value;
                NotifyPropertyChanged();
            }
        }

        private string _filterTextHatchFach;

        /// <summary>
        /// Same as FilterTextPointFach, but for the hatch view and FilterhatchFach.
        /// </summary>
        public string FilterTextHatchFach
        {
            get { return _filterTextHatchFach; }
            set
            {
                _filterTextHatchFach = value;
                if (MappingHatches != null)
                    MappingHatches.Refresh();
            }
        }

        private ObservableCollection<DatabaseObject> _textMappingObjects;

        public ObservableCollection<DatabaseObject> TextMappingObjects
        {
            get { return _textMappingObjects; }
            set
            {
                _textMappingObjects = value;
                NotifyPropertyChanged();
            }
        }

        private ICollectionView _mappingText;

        public ICollectionView MappingText
        {
            get { return _mappingText; }
            set
            {
                _mappingText = value;
                NotifyPropertyChanged();
            }
        }

        private string _filterTextFach;

        /// <summary>
        /// Same as FilterTextPointFach, but for the text view and FilterTextFachD.
        /// </summary>
        public string FilterTextFach
        {
            get { return _filterTextFach; }
            set
            {
                _filterTextFach = value;
                if (MappingText != null)
                    MappingText.Refresh();
            }
        }

        #endregion

        #region Model Props

        /// <summary>
        /// Null until the DBdirectory setter runs. ReadObjects, the SelectedState setter and
        /// ResetAndUpdateDadaBase all check it first.
        /// </summary>
        private SettingsContext _SettingsDataBase { get; set; }

        /// <summary>
        /// Key: Id of DescriptionKey(DescKey), Value: Desc
        /// </summary>
        private Dictionary<ObjectId, string> PointDesctionSet { get; set; }

        /// <summary>
        /// Key: Id of PointStyle, Value: Name
        /// </summary>
        public Dictionary<ObjectId, string> PointStyles { get; set; }

        /// <summary>
        /// Key: Id of PointLabelStyles, Value: Name
        /// </summary>
        public Dictionary<ObjectId, string> PointLabelsStyles { get; set; }

        public Dictionary<ObjectId, string> AlignmentStyles { get; set; }
        public Dictionary<ObjectId, string> AlignmentLabelStyles { get; set; }

        public Dictionary<ObjectId, string> ProfileStyles { get; set; }

        public Dictionary<ObjectId, string> SurfaceStyles { get; set; }
        public Dictionary<ObjectId, string> TextStyles { get; set; }

        /// <summary>
        /// Layers of the drawing by ObjectId, passed to the line, hatch and text entries and used
        /// when saving all four kinds.
        /// </summary>
        public Dictionary<ObjectId, string> AllLayers { get; set; }

        public List<string> HatchPatterns { get; set; }

        #endregion

        /// <summary>
        /// All drawing lookups are loaded before DBdirectory is set, because that setter selects a
        /// state and ReadObjects then reads PointDesctionSet, AllLayers, HatchPatterns and
        /// TextStyles.
        /// </summary>
        public DataBaseModel(CivilDocument Document)
        {
            PointDesctionSet = PointsHelper.GetDescriptionKeySet();

            PointStyles = PointsHelper.GetPointStyleNames(Document);
            PointLabelsStyles = PointsHelper.GetPointLaybelStyleNames(Document);
            AlignmentStyles = AlignmentHelper.GetAlignmentStyles(Document);
            AlignmentLabelStyles = AlignmentHelper.GetAlignmentlabelStyles(Document);
            ProfileStyles = AlignmentHelper.GetProfileStyles(Document);

            HatchPatterns = HatchesHelper.GetHatchPatterns();

            SurfaceStyles = DGMHelper.GetDGMStyles(Document);
            TextStyles = TextHelper.GetTextStyles();

            AllLayers = DrawingHelper.GetLayerIDS();

            // Starts from the directory saved in the application settings, which opens the
            // database and chooses the first state.
            DBdirectory = Settings.Default.DirectoryDB;
        }

        #region Method

        /// <summary>
        /// Builds one DatabaseObject per record of the selected state for each of the four kinds.
        /// Each object gets the lookups for its kind and an icon. New collections are created each
        /// time, so each view is a fresh default view and needs its filter set again.
        /// </summary>
        private void ReadObjects()
        {
            if (SelectedState != null && _SettingsDataBase != null)
            {
                PointsMappingObjects = new ObservableCollection<DatabaseObject>();
                foreach (var point in SelectedState.PointData)
                {
                    PointsMappingObjects.Add(new DatabaseObject(point, PointDesctionSet,
                       global::OKSTRA.Model.Properties.Resources.point.ToImageSource()));
                }

                // CollectionViewSource.GetDefaultView returns the view WPF shares for this
                // collection. Assigning Filter here makes bound lists show only entries that pass
                // FilterPointFach.
                MappingPoints = CollectionViewSource.GetDefaultView(PointsMappingObjects);
                MappingPoints.Filter = FilterPointFach;

                LinesMappingObjects = new ObservableCollection<DatabaseObject>();
                foreach (var point in SelectedState.LineData)
                {
                    // Lines get AllLayers and a new empty dictionary, where hatches pass
                    // HatchPatterns and text passes TextStyles in that position.
                    LinesMappingObjects.Add(new DatabaseObject(point, AllLayers
                        , new Dictionary<ObjectId, string>(), global::OKSTRA.Model.Properties.Resources.LineImg.ToImageSource()));
                }

                MappingLines = CollectionViewSource.GetDefaultView(LinesMappingObjects);
                MappingLines.Filter = FilterLineFach;

                HatchesMappingObjects = new ObservableCollection<DatabaseObject>();
                foreach (var point in SelectedState.HatchData)
                {
                    HatchesMappingObjects.Add(new DatabaseObject(point, AllLayers, HatchPatterns, global::OKSTRA.Model.Properties.Resources.hatchicon.ToImageSource()));
                }

                MappingHatches = CollectionViewSource.GetDefaultView(HatchesMappingObjects);
                MappingHatches.Filter = FilterhatchFach;

                TextMappingObjects = new ObservableCollection<DatabaseObject>();
                foreach (var point in SelectedState.TextData)
                {
                    TextMappingObjects.Add(new DatabaseObject(point, AllLayers, TextStyles, global::OKSTRA.Model.Properties.Resources.texticon.ToImageSource()));
                }

                MappingText = CollectionViewSource.GetDefaultView(TextMappingObjects);
                MappingText.Filter = FilterTextFachD;
            }
        }

        /// <summary>
        /// Matches a case-insensitive substring of DatabaseObject.ToString. An empty or null filter
        /// lets every item through, and items that are not DatabaseObject are hidden. For example,
        /// the filter "bau" keeps an entry whose text is "Baum".
        /// </summary>
        private bool FilterPointFach(object o)
        {
            if (string.IsNullOrEmpty(FilterTextPointFach))
            {
                return true;
            }
            var obj = o as DatabaseObject;
            return obj != null && obj.ToString().ToLower().Contains(FilterTextPointFach.ToLower());
        }

        /// <summary>
        /// Same rule as FilterPointFach, using FilterTextLineFach.
        /// </summary>
        private bool FilterLineFach(object o)
        {
            if (string.IsNullOrEmpty(FilterTextLineFach))
            {
                return true;
            }
            var obj = o as DatabaseObject;
            return obj != null && obj.ToString().ToLower().Contains(FilterTextLineFach.ToLower());
        }

        /// <summary>
        /// Same rule as FilterPointFach, using FilterTextHatchFach.
        /// </summary>
        private bool FilterhatchFach(object o)
        {
            if (string.IsNullOrEmpty(FilterTextHatchFach))
            {
                return true;
            }
            var obj = o as DatabaseObject;
            return obj != null && obj.ToString().ToLower().Contains(FilterTextHatchFach.ToLower());
        }

        /// <summary>
        /// Same rule as FilterPointFach, using FilterTextFach.
        /// </summary>
        private bool FilterTextFachD(object o)
        {
            if (string.IsNullOrEmpty(FilterTextFach))
            {
                return true;
            }
            var obj = o as DatabaseObject;
            return obj != null && obj.ToString().ToLower().Contains(FilterTextFach.ToLower());
        }

        /// <summary>
        /// Shows a message and stops when no database is open. Otherwise it remembers the selected
        /// state by name, builds a DataBaseSeeder for it, reloads the states and selects the same
        /// name again.
        /// </summary>
        public void ResetAndUpdateDadaBase(DBCreatorType type)
        {
            if (_SettingsDataBase == null)
            {
                System.Windows.MessageBox.Show("Dabase Not Found");
                return;
            }
            // With no state selected, the seeder works on every state.
            var oldselectedStateId = SelectedState?.Name;
            // The seeder receives the live context and the current selection, which may be null.
            var dbseeder = new DataBaseSeeder(_SettingsDataBase, type, SelectedState);
            // The reload yields new StateData objects, so the old selection is matched again by
            // name.
            States = _SettingsDataBase.GetSortedStatesData().ToList();
            // Unlike the DBdirectory setter, there is no fallback to the first state, so a name
            // missing after the reload leaves SelectedState null.
            SelectedState = States.FirstOrDefault(s => s.Name == oldselectedStateId);
        }

        /// <summary>
        /// The source collections are enumerated rather than the views, so entries hidden by a
        /// filter are written back too.
        /// </summary>
        public void SaveSettings()
        {
            // ReadObjects creates the four views together, so either all of these blocks run or
            // none does. Each block writes its entries back and then calls SaveChanges on the same
            // context.
            if (MappingPoints != null)
            {
                foreach (var mapingObj in PointsMappingObjects)
                {
                    ((DatabaseObject)mapingObj).SavePointSettings(PointStyles, PointLabelsStyles, AllLayers);
                }

                // Refresh re-applies the filter, because the save methods may change what an entry
                // shows.
                MappingPoints.Refresh();
                _SettingsDataBase.SaveChanges();
            }

            if (MappingLines != null)
            {
                foreach (DatabaseObject mapingObj in LinesMappingObjects)
                {
                    mapingObj.SaveLineSettings(AllLayers);
                }

                MappingLines.Refresh();
                _SettingsDataBase.SaveChanges();
            }

            if (MappingHatches != null)
            {
                foreach (DatabaseObject mapingObj in HatchesMappingObjects)
                {
                    mapingObj.SaveHatchSettings(AllLayers);
                }

                MappingHatches.Refresh();
                _SettingsDataBase.SaveChanges();
            }

            if (MappingText != null)
            {
                foreach (DatabaseObject mapingObj in TextMappingObjects)
                {
                    mapingObj.SaveTextSettings(AllLayers, TextStyles);
                }

                MappingText.Refresh();
                _SettingsDataBase.SaveChanges();
            }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling property's name, so each setter raises a change
        /// for itself.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
