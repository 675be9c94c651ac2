// Stand-in for Autodesk.Civil.DatabaseServices.DBObject: the Civil object base; here only the id of the
// object behind a COM object of the host (as the parcel's COM loops hand out their segments).
namespace Autodesk.Civil.DatabaseServices
{
    public abstract partial class DBObject : Autodesk.AutoCAD.DatabaseServices.DBObject
    {
        public static Autodesk.AutoCAD.DatabaseServices.ObjectId FromAcadObject(object acadObject) =>
            acadObject is AcadObject com ? com.ObjectId : throw new ArgumentException("No host COM object.", nameof(acadObject));
    }

    /// <summary>The COM object of a host object (Entity.AcadObject): its id.</summary>
    public partial class AcadObject
    {
        internal AcadObject(Autodesk.AutoCAD.DatabaseServices.ObjectId id) { ObjectId = id; }
        public Autodesk.AutoCAD.DatabaseServices.ObjectId ObjectId { get; }
    }
}
