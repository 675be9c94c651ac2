using Autodesk.AutoCAD.DatabaseServices;
using OKSTRA.Model.SettingsDataBase;

namespace OKSTRA.Model.Export
{
    /// <summary>
    /// One drawing object read for export: its id and the catalogue entry (Fachbedeutung) found
    /// for it in the selected state.
    /// </summary>
    public class Exportable<T> where T : DBObject
    {
        public ObjectId ObjectId { get; }
        public SettingData Fachbedeutung { get; set; }

        public Exportable(AutoCAD.Extensions.DatabaseServices.ObjectId<T> objectId)
        {
            ObjectId = objectId;
        }
    }
}
