/*
 * View model that maps drawing object kinds to entries of a settings database grouped into states.
 * MappingModel opens the database from a directory, keeps the state list and a selected state, and
 * fills four lists of MappingObject rows for points, lines, hatches and texts from that state.
 * Selecting another state refreshes the choices in existing rows instead of replacing the rows.
 * Each MappingObject offers a filterable name list, a chosen name and comparison values, and
 * SaveDataBase writes the checked rows back through the selected state. The selected state name is
 * kept in the application settings.
 */
using OKSTRA.Model.SettingsDataBase;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using OKSTRA.Model.Properties;
using OKSTRA.Model.OklabiHelper;
using OKSTRA.Model.CivilHelper;
using System.IO;


namespace OKSTRA.Model.Mapper
{
	public class MappingModel : INotifyPropertyChanged
	{
		private string _dBdirectory;
		private List<StateData> _states;
		private StateData _selectedState;
		private List<MappingObject> _allPointsData;
		private List<MappingObject> _allLinesData;
		private List<MappingObject> _allTextData;
		private List<MappingObject> _allHatchData;

		/// <summary>
		/// The stored value is the folder of the opened database file, which can differ from the
		/// value that was assigned.
		/// </summary>
		public string DBdirectory
		{
			get { return _dBdirectory; }
			// Setting the directory reopens the settings database, reloads the states and
			// reselects one: the previous state by name if one was selected, otherwise the last
			// saved state name, and the first state where that name is missing.
			set
			{
				_SettingsDataBase = SettingsHelper.GetDataBase(value, false);
				_dBdirectory = Path.GetDirectoryName(_SettingsDataBase.DbPath);
				States = _SettingsDataBase.GetSortedStatesData().ToList();

				if (SelectedState == null)
				{
					if (string.IsNullOrEmpty(Settings.Default.SelectedDb))
						SelectedState = States.FirstOrDefault();
					else
						SelectedState = States.FirstOrDefault(s => s.Name == Settings.Default.SelectedDb) ?? States.FirstOrDefault();
				}
				else
					SelectedState = States.FirstOrDefault(s => s.Name == SelectedState.Name) ?? States.FirstOrDefault();

				// Raised last, after States and SelectedState have already raised their own
				// notifications.
				NotifyPropertyChanged();
			}
		}
		public List<StateData> States
		{
			get { return _states; }
			set
			{
				_states = value;
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// Setting a state saves its name to the application settings, loads that state's FachData
		/// rows into it and refreshes the four row lists; setting null only raises the
		/// notification.
		/// </summary>
		public StateData SelectedState
		{
			get { return _selectedState; }
			set
			{
				_selectedState = value;
				NotifyPropertyChanged();
				if (_selectedState != null)
				{
					Settings.Default.SelectedDb = _selectedState.Name;
					Settings.Default.Save();
					if (_SettingsDataBase != null)
					{
                        // Only FachData rows whose StateDataId equals this state's Id are passed
                        // in.
                        SelectedState.UpdateData(_SettingsDataBase.FachData.Where(f => f.StateDataId == SelectedState.Id).ToList());
                    }
					UpdateState();

				}
			}
		}

		/// <summary>
		/// Settings database context, opened by the DBdirectory setter and used for loading, saving
		/// and reseeding.
		/// </summary>
		private SettingsContext _SettingsDataBase { get; set; }

		public List<MappingObject> AllPointsData
		{
			get { return _allPointsData; }
			set
			{
				_allPointsData = value;
				NotifyPropertyChanged();
			}
		}
		public List<MappingObject> AllLinesData
		{
			get { return _allLinesData; }
			set
			{
				_allLinesData = value;
				NotifyPropertyChanged();
			}
		}
		public List<MappingObject> AllTextData
		{
			get { return _allTextData; }
			set
			{
				_allTextData = value;
				NotifyPropertyChanged();
			}
		}
		public List<MappingObject> AllHatchData
		{
			get { return _allHatchData; }
			set
			{
				_allHatchData = value;
				NotifyPropertyChanged();
			}
		}
		/// <summary>
		/// Assigning the saved directory opens the database, selects a state and fills the row
		/// lists through the DBdirectory setter.
		/// </summary>
		public MappingModel()
		{
			DBdirectory = Settings.Default.DirectoryDB;
		}

		/// <summary>
		/// For each of the four kinds, existing rows only get their choice lists and default
		/// selection replaced, keeping IsChecked and the values. A null or empty list is instead
		/// created from the state's data by the matching helper.
		/// </summary>
		private void UpdateState()
		{
			if (SelectedState == null || _SettingsDataBase == null) return;
			if (AllPointsData != null && AllPointsData.Count > 0)
			{
				foreach (MappingObject p in AllPointsData)
				{
					p.AddFachData(SelectedState.PointData);
				}
			}
			else
			{
				AllPointsData = PointsHelper.GetPointMappingObjects(SelectedState.PointData);
			}
			if (AllLinesData != null && AllLinesData.Count > 0)
			{
				foreach (MappingObject l in AllLinesData)
				{
					l.AddFachData(SelectedState.LineData);
				}
			}
			else
			{
				AllLinesData = LinesHelper.GetLineMappingObject(SelectedState.LineData);
			}
			if (AllHatchData != null && AllHatchData.Count > 0)
			{
				foreach (MappingObject HatchData in AllHatchData)
				{
					HatchData.AddFachData(SelectedState.HatchData);
				}
			}
			else
			{
				AllHatchData = HatchesHelper.GetHatchMappingObject(SelectedState.HatchData);
			}
			if (AllTextData != null && AllTextData.Count > 0)
			{
				foreach (MappingObject t in AllTextData)
				{
					t.AddFachData(SelectedState.TextData);
				}
			}
			else
			{
				AllTextData = TextHelper.GetTextMappingObject(SelectedState.TextData);
			}
		}

		/// <summary>
		/// Only checked rows are written, each tagged with its kind, and all changes are committed
		/// by one SaveChanges call at the end.
		/// </summary>
		public void SaveDataBase()
		{
			foreach (MappingObject Point in AllPointsData)
			{
				if (Point.IsChecked)
				{
					SelectedState.SaveSettingData(Point, FachDataType.Point);
				}
			}
			foreach (MappingObject Line in AllLinesData)
			{
				if (Line.IsChecked)
				{
					SelectedState.SaveSettingData(Line, FachDataType.Line);
				}
			}
			foreach (MappingObject Hatch in AllHatchData)
			{
				if (Hatch.IsChecked)
				{
					SelectedState.SaveSettingData(Hatch, FachDataType.Hatch);
				}
			}
			foreach (MappingObject Text in AllTextData)
			{
				if (Text.IsChecked)
				{
					SelectedState.SaveSettingData(Text, FachDataType.Text);
				}
			}

			_SettingsDataBase.SaveChanges();
		}

		/// <summary>
		/// Reseeds the database for the selected state, reloads the states and reselects the former
		/// one by name so the rows refresh from the new data. If that name no longer exists, the
		/// selection becomes null and the rows stay as they were.
		/// </summary>
		public void ResetAndUpdateDadaBase(DBCreatorType type)
		{
			if (_SettingsDataBase == null)
			{
				MessageBox.Show("Dabase Not Found");
				return;
			}
			string oldselectedStateId = SelectedState.Name;
			new DataBaseSeeder(_SettingsDataBase, type, SelectedState);
			States = _SettingsDataBase.GetSortedStatesData().ToList();
			SelectedState = States.FirstOrDefault(s => s.Name == oldselectedStateId);
        }
		public event PropertyChangedEventHandler PropertyChanged;

		private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}

	/// <summary>
	/// One mapping row holds a name list shown through a filtered collection view, the chosen name,
	/// a comparer, up to four values, and a checked flag that decides whether SaveDataBase writes
	/// the row.
	/// </summary>
	public class MappingObject : INotifyPropertyChanged
	{
		private System.Collections.ObjectModel.ObservableCollection<string> _alFachData;
		private System.ComponentModel.ICollectionView _FachObjects;
		private string _selectedData;
		private string _comparer;
		private string _value1;
		private string _value2;
		private string _value3;
		private string _value4;
		private bool _isChecked;
		private string _FilterTextFach = string.Empty;
		public System.Collections.ObjectModel.ObservableCollection<string> AlFachData
		{
			get { return _alFachData; }
			set
			{
				_alFachData = value;
				NotifyPropertyChanged();
			}
		}
		public System.ComponentModel.ICollectionView FachObjects
		{
			get { return _FachObjects; }
			set
			{
				_FachObjects = value;
				NotifyPropertyChanged();
			}
		}
		public string SelectedFachData
		{
			get { return _selectedData; }
			set
			{
				_selectedData = value;
				NotifyPropertyChanged();
			}
		}
		public string Comparer
		{
			get { return _comparer; }
			set
			{
				_comparer = value;
				NotifyPropertyChanged();
			}
		}
		public string Value1
		{
			get { return _value1; }
			set
			{
				_value1 = value;
				NotifyPropertyChanged();
			}
		}
		public string Value2
		{
			get { return _value2; }
			set
			{
				_value2 = value;
				NotifyPropertyChanged();
			}
		}
		public string Value3
		{
			get { return _value3; }
			set
			{
				_value3 = value;
				NotifyPropertyChanged();
			}
		}
		public string Value4
		{
			get { return _value4; }
			set
			{
				_value4 = value;
				NotifyPropertyChanged();
			}
		}
		public bool IsChecked
		{
			get { return _isChecked; }
			set
			{
				_isChecked = value;
				NotifyPropertyChanged();
			}
		}
		public string FilterTextFach
		{
			get
			{
				return _FilterTextFach;
			}
			set
			{
				// Only a changed value refreshes the view, which reruns FilterFach on every item.
				if (_FilterTextFach != value)
				{
					_FilterTextFach = value;
					// FachObjects is set by AddFachData, which the constructor calls before any
					// filter text can be assigned.
					FachObjects.Refresh();
					NotifyPropertyChanged();
				}
			}
		}

		private bool _isDropDownOpen;
		public bool IsDropDownOpen
		{
			get { return _isDropDownOpen; }
			set
			{
				// Opening the drop-down clears the filter so the full list shows, while closing it
				// keeps the filter text.
				if (value)
				{
					FilterTextFach = string.Empty;
				}
				// FilterTextFach is announced on every open or close, even when its value did not
				// change.
				NotifyPropertyChanged("FilterTextFach");
				_isDropDownOpen = value;
				NotifyPropertyChanged("IsDropDownOpen");
			}
		}

		private System.Windows.Media.ImageSource _Icon;
		public System.Windows.Media.ImageSource Icon
		{
			get { return _Icon; }
			set
			{
				_Icon = value;
				NotifyPropertyChanged();
			}
		}

		public MappingObject(List<string> allFachData, string comp, string v1, string v2, string selectedFachdata, System.Windows.Media.ImageSource icon, string v3 = "", string v4 = "")
		{
			Comparer = comp;
			Value1 = v1;
			Value2 = v2;
			// Resolves to the List<string> overload, which sets no default, so the
			// selectedFachdata assigned next decides the selection.
			AddFachData(allFachData);
			SelectedFachData = selectedFachdata;
			Icon = icon;
			Value3 = v3;
			Value4 = v4;
		}

		public void AddFachData(List<string> allFachData)
		{
			if (AlFachData != null)
			{
				// The old collection is emptied before it is replaced by a new one.
				AlFachData.Clear();
			}
			AlFachData = new System.Collections.ObjectModel.ObservableCollection<string>(allFachData);
			// GetDefaultView returns the view of the new collection, so the filter has to be
			// attached again each time the collection is replaced.
			FachObjects = System.Windows.Data.CollectionViewSource.GetDefaultView(AlFachData);
			FachObjects.Filter = FilterFach;
			FachObjects.Refresh();
		}
		public void AddFachData(List<SettingData> allSettingdata)
		{
			AddFachData(allSettingdata.Select(p => p.Name).ToList());
			// The default is the first entry whose Comparer equals this row's Comparer, else the
			// first whose Description equals the Sonstiges setting, else the first entry; an empty
			// list gives a new SettingData. Example: entries with comparers A and B and a row
			// Comparer of B select the B entry's name.
			SettingData defSettingData = allSettingdata.Count > 0 ? allSettingdata.FirstOrDefault(f => f.Comparer == Comparer) ?? allSettingdata.FirstOrDefault(f => f.Description == Settings.Default.Sonstiges) ?? allSettingdata.First() : new SettingData();
			SelectedFachData = defSettingData.Name;
		}
		private bool FilterFach(object o)
		{
			// Case-insensitive substring match: an empty filter matches every string, and
			// non-string items are hidden.
			return o is string s && s.ToLower().Contains(FilterTextFach.ToLower());
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
