// Stand-in for AutoCAD.Extensions' ObjectId<T>.GetObject: opens the object in the top transaction as its type.
using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.DatabaseServices
{
    public partial struct ObjectId<T>
    {
        public T GetObject(OpenMode mode) => (T)OId.GetObject(mode);
    }
}
