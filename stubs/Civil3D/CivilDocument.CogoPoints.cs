// Stand-in for the Cogo points of Autodesk.Civil.ApplicationServices.CivilDocument.
namespace Autodesk.Civil.ApplicationServices
{
    public partial class CivilDocument
    {
        public Autodesk.Civil.DatabaseServices.CogoPointCollection CogoPoints => new Autodesk.Civil.DatabaseServices.CogoPointCollection(Database);
    }
}
