// Stand-in for the helper library's ids of the objects of a runtime class and the layer of an object by its id.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace AutoCAD.Extensions.DatabaseServices
{
    public static partial class DatabaseExtensions
    {
        /// <summary>The ids of the live objects whose class is the given one or derives from it, in handle order.</summary>
        public static IEnumerable<ObjectId> GetAllObjectIdsOfType(this Database db, RXClass rxClass) =>
            db.AllObjects.Where(o => !o.IsErased && RXClass.GetClass(o.GetType()).IsDerivedFrom(rxClass)).OrderBy(o => o.Handle.Value).Select(o => o.ObjectId).ToList();
    }
}

namespace AutoCAD.Extensions
{
    public static class ObjectIdExtensions
    {
        /// <summary>The layer of the entity with that id; null for an object that is no entity.</summary>
        public static string GetLayerName(this ObjectId id) => (id.Target as Entity)?.Layer;
    }
}
