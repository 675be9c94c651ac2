// Stand-in for AutoCAD.Extensions.DatabaseServices.ObjectId<T>: an object id that names the type of its
// object; it converts to and from the plain ObjectId.
using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.DatabaseServices
{
    public struct ObjectId<T> where T : DBObject
    {
        private readonly ObjectId id;
        public ObjectId(ObjectId id) { this.id = id; }
        public static implicit operator ObjectId(ObjectId<T> id) => id.id;
        public static implicit operator ObjectId<T>(ObjectId id) => new ObjectId<T>(id);
    }
}
