// Stand-in for the styles of Autodesk.Civil.ApplicationServices.CivilDocument: the style roots down to
// the surface label style collections.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;

namespace Autodesk.Civil.ApplicationServices
{
    public partial class CivilDocument
    {
        public StylesRoot Styles => new StylesRoot(Database);
    }
}

namespace Autodesk.Civil.DatabaseServices.Styles
{
    public partial class StylesRoot
    {
        private readonly Database database;
        internal StylesRoot(Database database) { this.database = database; }
        public LabelStylesRoot LabelStyles => new LabelStylesRoot(database);
    }

    public partial class LabelStylesRoot
    {
        private readonly Database database;
        internal LabelStylesRoot(Database database) { this.database = database; }
        public SurfaceLabelStylesRoot SurfaceLabelStyles => new SurfaceLabelStylesRoot(database);
    }
}
