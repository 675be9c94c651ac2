/*
 * Wraps one stored SettingData row for data binding. It holds the drawing objects offered as
 * choices and the current picks, and raises PropertyChanged whenever a property is set. The
 * constructors preselect the options that match the row's stored Comparer and Value1, falling back
 * to the first option. The Save methods write the current picks back into the row's Comparer and
 * Value fields as plain strings, but only when IsChecked is set, and they do not save any context
 * themselves. There is one Save method for each kind of row: point, line, hatch and text.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using DB = Autodesk.AutoCAD.DatabaseServices;

namespace OKSTRA.Model.SettingsDataBase
{
    public class DatabaseObject : INotifyPropertyChanged
    {
        private SettingData _dbData;
        public SettingData DbData
        {
            get { return _dbData; }
            set 
            {
                _dbData = value;
                NotifyPropertyChanged();
            }
        }

        private bool _ischecked;
        public bool IsChecked
        {
            get { return _ischecked; }
            set 
            {
                _ischecked = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Maps drawing ObjectIds to display names, and SelectedComparer holds one of its keys.
        /// SavePointSettings opens that key as a PointDescriptionKey, while the other Save methods
        /// look it up in their layers dictionary.
        /// </summary>
        private Dictionary<ObjectId, string> _comparerOptions;
        public Dictionary<ObjectId, string> ComparerOptions
        {
            get { return _comparerOptions; }
            set 
            {
                _comparerOptions = value;
                NotifyPropertyChanged();
            }
        }

        private ObjectId _selectedComparer;
        public ObjectId SelectedComparer
        {
            get { return _selectedComparer; }
            set
            {
                _selectedComparer = value;
                NotifyPropertyChanged();
            }
        }


        /// <summary>
        /// This second option set is filled only by the constructor that takes comparerOptions2,
        /// and otherwise stays null. SaveTextSettings turns its pick into Value1.
        /// </summary>
        private Dictionary<ObjectId, string> _comparerOptions2;
        public Dictionary<ObjectId, string> ComparerOptions2
        {
            get { return _comparerOptions2; }
            set
            {
                _comparerOptions2 = value;
                NotifyPropertyChanged();
            }
        }

        private ObjectId _selectedComparer2;
        public ObjectId SelectedComparer2
        {
            get { return _selectedComparer2; }
            set
            {
                _selectedComparer2 = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// These string options are set only by the constructor that takes comparerOptions3. Their
        /// pick becomes Value1 in SaveHatchSettings.
        /// </summary>
        private List<string> _comparerOptions3;
        public List<string> ComparerOptions3
        {
            get { return _comparerOptions3; }
            set
            {
                _comparerOptions3 = value;
                NotifyPropertyChanged();
            }
        }

        private string _selectedComparer3;
        public string SelectedComparer3
        {
            get { return _selectedComparer3; }
            set
            {
                _selectedComparer3 = value;
                NotifyPropertyChanged();
            }
        }

        private ImageSource _Icon;
        public ImageSource Icon
        {
            get { return _Icon; }
            set 
            {
                _Icon = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Matches the stored Comparer against the part of each option name after the first '-'.
        /// For example, an option named "A-B-C" yields "B". With no stored Comparer, or no match,
        /// the first option is chosen. With no options at all, SelectedComparer is a null ObjectId.
        /// </summary>
        public DatabaseObject(SettingData settingData, Dictionary<ObjectId,string> comparerOptions, ImageSource icon)
        {
            this.DbData = settingData;
            this.ComparerOptions = comparerOptions;
            if (string.IsNullOrEmpty(settingData.Comparer) && comparerOptions.Count > 0)
            {
                SelectedComparer = comparerOptions.First().Key;
            }
            else if (comparerOptions.Count > 0)
            {
                // Every option name checked here must contain '-', because indexing [1] on a
                // one-part split throws IndexOutOfRangeException.
                if (comparerOptions.Any(k => k.Value.Split('-')[1] == settingData.Comparer))
                {
                    SelectedComparer = comparerOptions.First(k => k.Value.Split('-')[1] == settingData.Comparer).Key;
                }
                else
                {
                    SelectedComparer = comparerOptions.First().Key;
                }
            }
            else
            {
                SelectedComparer = new DB.ObjectId();
            }
            Icon = icon;
        }
        /// <summary>
        /// Here the whole option name must equal the stored Comparer. comparerOptions1 must not be
        /// empty, since First() on an empty dictionary throws InvalidOperationException. The second
        /// set is matched against Value1 in the same way.
        /// </summary>
        public DatabaseObject(SettingData settingData, Dictionary<ObjectId, string> comparerOptions1, Dictionary<ObjectId, string>? comparerOptions2, ImageSource icon)
        {
            this.DbData = settingData;
            this.ComparerOptions = comparerOptions1;
            SelectedComparer = comparerOptions1.Any(o => o.Value == settingData.Comparer) ? comparerOptions1.First(o => o.Value == settingData.Comparer).Key : comparerOptions1.First().Key;

            if (comparerOptions2 is not null && comparerOptions2.Count > 0)
            {
                this.ComparerOptions2 = comparerOptions2;
                SelectedComparer2 = comparerOptions2.Any(o => o.Value == settingData.Value1) ? comparerOptions2.First(o => o.Value == settingData.Value1).Key : comparerOptions2.First().Key;
            }
            Icon = icon;
        }
        /// <summary>
        /// Works like the constructor above, but the second set is a string list. Its pick is the
        /// entry equal to Value1, or else the list's first entry.
        /// </summary>
        public DatabaseObject(SettingData settingData, Dictionary<ObjectId, string> comparerOptions1, List<string>? comparerOptions3, ImageSource icon)
        {
            this.DbData = settingData;
            this.ComparerOptions = comparerOptions1;
            SelectedComparer = comparerOptions1.Any(o => o.Value == settingData.Comparer) ? comparerOptions1.First(o => o.Value == settingData.Comparer).Key : comparerOptions1.First().Key;

            if (comparerOptions3 is not null && comparerOptions3.Count > 0)
            {
                this.ComparerOptions3 = comparerOptions3;
                SelectedComparer3 = comparerOptions3.Any(o => o == settingData.Value1) ? comparerOptions3.First(o => o == settingData.Value1) : comparerOptions3.First();
            }
            Icon = icon;
        }

        /// <summary>
        /// Save the point Settings to the database and convert OpbjectIDs to sqlight frindly strings.
        /// </summary>
        /// <param name="pointStyles">The list of all cpoint styles of the OpenDocument which does not belong to the default civil3D point styles</param>
        /// <param name="pointlableStyles">The list of all cpoint lable styles in the OpenDocument</param>
        /// <param name="layers">The list of all layers in the OpenDocument</param>
        public void SavePointSettings(Dictionary<ObjectId, string>? pointStyles, Dictionary<ObjectId, string>? pointlableStyles, Dictionary<ObjectId, string>? layers)
        {
            // Unchecked rows are left exactly as they were loaded.
            if (IsChecked)
            {
                AutoCAD.Extensions.DatabaseServices.TransactionHelper.Wrap(ta =>
                {
                    // The cast succeeds only if SelectedComparer is the id of a
                    // PointDescriptionKey.
                    PointDescriptionKey pKey = (PointDescriptionKey)ta.GetObject(SelectedComparer, DB.OpenMode.ForRead);
                    // Asterisks are stripped from the code, so for example "TREE*" is stored as
                    // "TREE".
                    DbData.Comparer = pKey.Code.Replace("*", "");

                    // If the key does not apply its own style, the first entry of pointStyles is
                    // stored; if it does, the name whose key equals StyleId is stored. A null
                    // dictionary, an empty one or no match gives "", because FirstOrDefault then
                    // yields a default pair whose Value is null.
                    DbData.Value1 = !pKey.ApplyStyleId ? (pointStyles?.FirstOrDefault().Value) ?? "" : pointStyles?.FirstOrDefault(ps => ps.Key == pKey.StyleId).Value ?? "";
                    DbData.Value2 = !pKey.ApplyLabelStyleId ? (pointlableStyles?.FirstOrDefault().Value) ?? "" : pointlableStyles?.FirstOrDefault(ps => ps.Key == pKey.LabelStyleId).Value ?? "";
                    // Unlike the two lines above, when the key does not apply its layer and layers
                    // is null or empty, the fallback is "0" rather than "".
                    DbData.Value3 = !pKey.ApplyLayerId ? (layers?.FirstOrDefault().Value) ?? "0" : layers?.FirstOrDefault(l => l.Key == pKey.LayerId).Value ?? "";

                }, printException: false,debugThis: false);
            }


        }
        /// <summary>
        /// Save the line settings to the database and convert OpbjectIDs to sqlight frindly strings.
        /// </summary>
        /// <param name="layers">The list of all layers in the OpenDocument</param>
        public void SaveLineSettings(Dictionary<ObjectId, string>? layers)
        {
            if (IsChecked)
            {
                AutoCAD.Extensions.DatabaseServices.TransactionHelper.Wrap(ta =>
                {
                    string tmp = "";
                    // TryGetValue sets tmp to null when SelectedComparer is not a key, so Comparer
                    // can become null rather than "". The Value fields are cleared, so a line row
                    // keeps only the layer name.
                    layers.TryGetValue(SelectedComparer, out tmp);
                    DbData.Comparer = tmp;
                    DbData.Value1 = "";
                    DbData.Value2 = "";
                    DbData.Value3 = "";

                }, printException: false, debugThis: false);
            }

        }

        public void SaveHatchSettings(Dictionary<ObjectId, string>? layers)
        {
            if (IsChecked)
            {
                AutoCAD.Extensions.DatabaseServices.TransactionHelper.Wrap(ta =>
                {
                    string tmp = "";
                    // Uses the same layer lookup as SaveLineSettings. Value1 takes the string
                    // picked from ComparerOptions3, which is null when that list was never set.
                    layers.TryGetValue(SelectedComparer, out tmp);
                    DbData.Comparer = tmp;
                    DbData.Value1 = SelectedComparer3;
                    DbData.Value2 = "";
                    DbData.Value3 = "";
                }, printException: false, debugThis: false);
            }

        }

        public void SaveTextSettings(Dictionary<ObjectId, string>? layers, Dictionary<ObjectId, string>? pattern)
        {
            if (IsChecked)
            {
                AutoCAD.Extensions.DatabaseServices.TransactionHelper.Wrap(ta =>
                {
                    string tmp = "";
                    layers.TryGetValue(SelectedComparer, out tmp);
                    DbData.Comparer = tmp;
                    // Value1 is the pattern name whose key equals SelectedComparer2, or "" when
                    // pattern is null or has no such key.
                    DbData.Value1 = pattern?.FirstOrDefault(p => p.Key == SelectedComparer2).Value ?? "";
                    DbData.Value2 = "";
                    DbData.Value3 = "";

                }, printException: false, debugThis: false);
            }

        }


        public override string ToString()
        {
            // When the object is shown as text, it appears as the row's Name.
            return DbData.Name;
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so each setter raises the event
        /// for itself without passing a string.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
