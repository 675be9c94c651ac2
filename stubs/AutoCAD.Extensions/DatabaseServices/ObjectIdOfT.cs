// Stand-in for AutoCAD.Extensions.DatabaseServices.ObjectId<T> and DatabaseExtensions: an object id that
// names the type of its object, and the ids of all objects of a type in a database.
using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.DatabaseServices
{
    public partial struct ObjectId<T> : IEquatable<ObjectId<T>> where T : DBObject
    {
        public ObjectId(ObjectId id) { OId = id; }
        public ObjectId OId { get; }
        public bool IsNull => OId.IsNull;
        public static implicit operator ObjectId(ObjectId<T> id) => id.OId;
        public static implicit operator ObjectId<T>(ObjectId id) => new ObjectId<T>(id);
        public bool Equals(ObjectId<T> other) => OId == other.OId;
        public override bool Equals(object obj) => obj is ObjectId<T> other && Equals(other);
        public override int GetHashCode() => OId.GetHashCode();
        public static bool operator ==(ObjectId<T> a, ObjectId<T> b) => a.Equals(b);
        public static bool operator !=(ObjectId<T> a, ObjectId<T> b) => !a.Equals(b);
        // Against a plain id (as intersections compare them), without an ambiguity between the two conversions.
        public static bool operator ==(ObjectId a, ObjectId<T> b) => a == b.OId;
        public static bool operator !=(ObjectId a, ObjectId<T> b) => a != b.OId;
        public static bool operator ==(ObjectId<T> a, ObjectId b) => a.OId == b;
        public static bool operator !=(ObjectId<T> a, ObjectId b) => a.OId != b;
        public override string ToString() => OId.ToString();
    }

    public static partial class DatabaseExtensions
    {
        /// <summary>The ids of the live objects of type T (or derived) in the database, in handle order.</summary>
        public static List<ObjectId<T>> GetAllObjectIdsOfType<T>(this Database db) where T : DBObject =>
            db.AllObjects.OfType<T>().Where(o => !o.IsErased).OrderBy(o => o.Handle.Value).Select(o => new ObjectId<T>(o.ObjectId)).ToList();
    }
}
