/*
 * Models the persisted settings: each StateData owns a list of SettingData rows, and only that
 * combined list is stored. UpdateData splits the stored rows into four in-memory lists by data
 * type, and the lookup and save methods work only on those lists. SettingsHelper.GetDataBase opens
 * the SQLite context and creates it when missing. Otherwise it runs UpdateData for every state, so
 * the lookups have data.
 */
using OKSTRA.Model.Mapper;
using OKSTRA.Model.OklabiHelper;
using OKSTRA.Model.Properties;
using System.ComponentModel.DataAnnotations.Schema;
using System.Windows;
using System.Windows.Input;

namespace OKSTRA.Model.SettingsDataBase
{
    public class StateData
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string StateName { get; set; }
        public string VersionHigh { get; set; }
        public string VersionLow { get; set; }
        /// <summary>
        /// This is the persisted relation. The four lists below are derived copies that must be
        /// rebuilt with UpdateData after loading.
        /// </summary>
        public List<SettingData> FachData { get; set; } 

        /// <summary>
        /// These lists are not stored. They start empty in both constructors and are filled only by
        /// UpdateData.
        /// </summary>
        [NotMapped]
        public List<SettingData> PointData { get; set; }
        [NotMapped]
        public List<SettingData> LineData { get; set; }
        [NotMapped]
        public List<SettingData> TextData { get; set; }
        [NotMapped]
        public List<SettingData> HatchData { get; set; }


        public StateData(string stateName, string vh, string vl)
        {
            FachData = new List<SettingData>();
            this.StateName = stateName;
            this.VersionHigh = vh;
            VersionLow = vl;
            this.Name = StateName + " " + VersionHigh + "." + VersionLow;
            PointData = new List<SettingData>();
            LineData = new List<SettingData>();
            TextData = new List<SettingData>();
            HatchData = new List<SettingData>();
        }

        public StateData()
        {
            FachData = new List<SettingData>();
            PointData = new List<SettingData>();
            LineData = new List<SettingData>();
            TextData = new List<SettingData>();
            HatchData = new List<SettingData>();
        }

        public void UpdateData(List<SettingData> fachData)
        {
            FachData = fachData;
            PointData = fachData.Where(f => f.DataType == FachDataType.Point).ToList();
            LineData = fachData.Where(f => f.DataType == FachDataType.Line).ToList();
            HatchData = fachData.Where(f => f.DataType == FachDataType.Hatch).ToList();
            TextData = fachData.Where(f => f.DataType == FachDataType.Text).ToList();
        }

        public List<SettingData> GetDataByType(FachDataType type)
        {
            switch (type) {
                case FachDataType.Point:
                    return this.PointData;
                case FachDataType.Line:
                    return this.LineData;
                case FachDataType.Hatch:
                    return HatchData;
                case FachDataType.Text:
                    return this.TextData;
                default:
                    throw new ArgumentException("Unsupported data type: " + type);
            }

        }
        /// <summary>
        /// Searches in three steps: first an entry mapped to this comparer, then the entry whose
        /// description equals the "Sonstiges" user setting, then the first entry. First throws if
        /// the type's list is empty.
        /// </summary>
        public SettingData GetFachbedeutungByComparer(string comparer, FachDataType type)
        {
            var data = GetDataByType(type);
            var result = data.FirstOrDefault(d => d.Comparer == comparer);
            if (result == null) {
                var sntges = data.FirstOrDefault(d => d.Description == Properties.Settings.Default.Sonstiges);
                if (sntges == null) {
                    return data.First();
                }
                return sntges;
            }
            return result;
        }

        /// <summary>
        /// Uses the same three-step search as GetFachbedeutungByComparer, but matches on
        /// Fachbedeutung.
        /// </summary>
        public SettingData GetSettingDataByFach(string fachbed, FachDataType type)
        {
            var data = GetDataByType(type);
            var result = data.FirstOrDefault(d => d.Fachbedeutung == fachbed);
            if (result == null) {
                var sntges = data.FirstOrDefault(d => d.Description == Properties.Settings.Default.Sonstiges);
                if (sntges == null) {
                    return data.First();
                }
                return sntges;
            }
            return result;
        }
        /// <summary>
        /// Sets Selected Setting Data With Values from MappingObject
        /// Resets any existing data first
        /// </summary>
        public void SaveSettingData(MappingObject DataToSave, FachDataType type)
        {
            var data = GetDataByType(type);

            //Remove Mapping for other Settings Data
            foreach (var d in data.Where(f => f.Comparer == DataToSave.Comparer).ToList()) {
                d.Reset();
            }

            // Matches on Name, which has the "Description; Fachbedeutung" form. If no entry
            // matches, the comparer stays unassigned after the reset.
            var dataToSaveTo = data.FirstOrDefault(d => d.Name == DataToSave.SelectedFachData);
            if (dataToSaveTo != null) {
                dataToSaveTo.Save(DataToSave);
            }
        }

        public override string ToString()
        {
            return this.Name;
        }
    }

    public class SettingData
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Fachbedeutung { get; set; }
        public string Description { get; set; }
        public string Comparer { get; set; }
        public string Value1 { get; set; }
        public string Value2 { get; set; }
        public string Value3 { get; set; }
        public int StateDataId { get; set; }
        public StateData StateData { get; set; }
        public FachDataType DataType { get; set; }

        public SettingData()
        {

        }
        /// <summary>
        /// Name uses the same "Description; Fachbedeutung" format as CSVDATA.Name, and the mapping
        /// fields start empty, as after Reset.
        /// </summary>
        public SettingData(string fachbedeutung, string description, FachDataType type)
        {
            this.Fachbedeutung = fachbedeutung;
            this.Description = description;
            this.Name = Description + "; " + Fachbedeutung;

            this.Comparer = "";
            this.Value1 = "";
            this.Value2 = "";
            this.Value3 = "";
            this.DataType = type;
        }
        public void Reset()
        {
            this.Comparer = "";
            this.Value1 = "";
            this.Value2 = "";
            this.Value3 = "";
        }

        public void Save(MappingObject mappingObject)
        {
            Comparer = mappingObject.Comparer;
            Value1 = mappingObject.Value1;
            Value2 = mappingObject.Value2;
            Value3 = mappingObject.Value4;
        }

        /// <summary>
        /// Links a stored entry to a CSV row when the description, Fachbedeutung and data type all
        /// match.
        /// </summary>
        public bool IsSameFachData(CSVDATA cSVDATA)
        {
            if (this.Description == cSVDATA.Bezeichnung && this.Fachbedeutung == cSVDATA.Fachbedeutung && this.DataType == cSVDATA.GetFachDataType()) {
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            return Name;
        }

    }



    public class SettingsHelper
    {
        /// <summary>
        /// Always returns a context, even when creation failed. Pass false for IsToUpdatestates to
        /// skip rebuilding the per-type lists.
        /// </summary>
        public static SettingsContext GetDataBase(string directory, bool IsToUpdatestates = true)
        {
            DataBasePath dataBasePath = new DataBasePath(directory);
            SettingsContext dbContext = new SettingsContext(dataBasePath.DbPath);

            // For a new database, the user is told first, then the schema is created and a
            // DataBaseSeeder is built with DBCreatorType.New. Errors are shown, not rethrown.
            if (!dataBasePath.IsDBExist) {
                MessageBox.Show(string.Format(Properties.Resources.MessageDatabaseNotFound, System.Environment.NewLine, System.Environment.NewLine) + directory, "DataBase Not Found", MessageBoxButton.OK);
                try {
                    dbContext.Database.EnsureCreated();

                    DataBaseSeeder dataBaseSeeder = new DataBaseSeeder(dbContext, DBCreatorType.New, null);
                } catch (System.Exception ex) {

                    MessageBox.Show(ex.Message, "DataBase");
                }
            } else if (IsToUpdatestates) {
                Mouse.OverrideCursor = Cursors.Wait;
                // Each state's entries are queried by StateDataId and split by type. A wait cursor
                // is shown while this runs.
                foreach (var s in dbContext.StatesData) {
                    s.UpdateData(dbContext.FachData.Where(d => d.StateDataId == s.Id).ToList());
                }
                Mouse.OverrideCursor = Cursors.Arrow;
            }
            return dbContext;
        }
    }
}
