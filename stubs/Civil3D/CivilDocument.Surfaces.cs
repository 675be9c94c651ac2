// Stand-in for the surface members of Autodesk.Civil.ApplicationServices.CivilDocument.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil.ApplicationServices
{
    public partial class CivilDocument
    {
        public ObjectIdCollection GetSurfaceIds() => IdsOf<Autodesk.Civil.DatabaseServices.Surface>();
    }
}
