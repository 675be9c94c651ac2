using OKSTRA.Model.SettingsDataBase;
using OKSTRA.Model.Properties;

namespace OKSTRA.Model.Export
{
    /// <summary>
    /// One node of an export tree, named after what it stands for (a point code, a layer, a surface,
    /// an alignment, a profile, a corridor, a baseline, a link code, a lane): whether it is exported,
    /// the OKSTRA types chosen for it ("Langtext;Kennung" from the model's collections, for lanes
    /// the name of their axis) and the catalogue entries chosen for it.
    /// </summary>
    public class ExportableObject
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsChecked { get; set; }
        public List<ExportableObject> ChildObjects { get; set; } = new List<ExportableObject>();

        public string SelectedOkstraType { get; set; }
        public string SelectedOkstraType1 { get; set; }
        public string SelectedOkstraType2 { get; set; }

        public SettingData SelectedFachbedeutung { get; set; }
        /// <summary>The meaning of the breaklines of a surface.</summary>
        public SettingData SelectedFachbedeutung1 { get; set; }

        /// <summary>Points also get an OKSTRA symbol.</summary>
        public bool IsWithSymbol { get; set; }

        public ExportableObject(string name, string description = "")
        {
            Name = name;
            Description = description;
        }

        /// <summary>
        /// Takes the meaning of the new state for this node: the entry whose Comparer is the
        /// node's name, else the one described as Sonstiges, else the first.
        /// </summary>
        public void UpdateData(List<SettingData> fachData, string name)
        {
            SelectedFachbedeutung = fachData.FirstOrDefault(f => f.Comparer == name)
                ?? fachData.FirstOrDefault(f => f.Description == Settings.Default.Sonstiges)
                ?? fachData.FirstOrDefault();
        }
    }
}
