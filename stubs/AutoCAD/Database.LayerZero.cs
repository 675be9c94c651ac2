// Stand-in for Database.LayerZero (Autodesk.AutoCAD.DatabaseServices): the id of layer 0.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Database
    {
        public ObjectId LayerZero => GetLayerId("0");
    }
}
