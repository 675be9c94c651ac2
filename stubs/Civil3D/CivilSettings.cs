// Stand-in for Autodesk.Civil.Settings: the drawing's object layer settings, the layer each kind of
// Civil object is created on (layer 0: the stand-in drawing keeps no such settings).
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil.Settings
{
    public enum SettingsObjectLayerType { Alignment, ProfileEntitiesLinework }

    public partial class SettingsObjectLayer
    {
        internal SettingsObjectLayer(ObjectId layerId) { LayerId = layerId; }
        public ObjectId LayerId { get; }
    }

    public partial class SettingsObjectLayers
    {
        private readonly Database database;
        internal SettingsObjectLayers(Database database) { this.database = database; }
        /// <summary>
        /// settingsType is ignored here: every type gets layer 0, whereas Civil 3D returns the
        /// layer the drawing's settings give that kind of object.
        /// </summary>
        public SettingsObjectLayer GetObjectLayerSetting(SettingsObjectLayerType settingsType) => new SettingsObjectLayer(database.LayerZero);
    }

    public partial class SettingsDrawing
    {
        internal SettingsDrawing(Database database) { ObjectLayerSettings = new SettingsObjectLayers(database); }
        public SettingsObjectLayers ObjectLayerSettings { get; }
    }

    public partial class SettingsRoot
    {
        internal SettingsRoot(Database database) { DrawingSettings = new SettingsDrawing(database); }
        public SettingsDrawing DrawingSettings { get; }
    }
}

namespace Autodesk.Civil.ApplicationServices
{
    public partial class CivilDocument
    {
        public Autodesk.Civil.Settings.SettingsRoot Settings => new Autodesk.Civil.Settings.SettingsRoot(Database);
    }
}
