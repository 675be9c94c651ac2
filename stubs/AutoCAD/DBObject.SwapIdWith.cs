// Stand-in for DBObject.SwapIdWith and Database.LayerZero (Autodesk.AutoCAD.DatabaseServices): two objects
// of a database exchange their ids and handles (and so their owners); the extension dictionaries, where
// asked, are exchanged as well, so that each stays with its id.
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract partial class DBObject
    {
        public void SwapIdWith(ObjectId otherId, bool swapXdata, bool swapExtDict)
        {
            var other = otherId.Target ?? throw new Runtime.Exception(ErrorStatus.InvalidInput, "No object " + otherId);
            Database.Exchange(this, other);
            (ObjectId, other.ObjectId) = (other.ObjectId, ObjectId);
            (OwnerId, other.OwnerId) = (other.OwnerId, OwnerId);
            if (swapExtDict)
                (ExtensionDictionary, other.ExtensionDictionary) = (other.ExtensionDictionary, ExtensionDictionary);
        }
    }

    public partial class Database
    {
        public ObjectId LayerZero => GetLayerId("0");

        internal void Exchange(DBObject a, DBObject b) => (objects[a.Handle.Value], objects[b.Handle.Value]) = (b, a);
    }
}
