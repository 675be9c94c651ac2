// Stand-in for the Civil 3D styles that the OKSTRA exchange lists (Autodesk.Civil.DatabaseServices.Styles):
// point, surface and profile styles, the profile label set styles and the point label styles; each a named object of the drawing, listed in handle order.
using System.Collections;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil.DatabaseServices.Styles
{
    public partial class PointStyle : StyleBase { }
    public partial class SurfaceStyle : StyleBase { }
    public partial class ProfileStyle : StyleBase { }
    public partial class ProfileLabelSetStyle : StyleBase { }

    /// <summary>The ids of the drawing's styles of one type, in handle order.</summary>
    public partial class StyleCollection<T> : IEnumerable<ObjectId> where T : StyleBase
    {
        private readonly Database database;
        internal StyleCollection(Database database) { this.database = database; }
        private List<ObjectId> Ids => database.AllObjects.OfType<T>().Where(s => !s.IsErased).OrderBy(s => s.Handle.Value).Select(s => s.ObjectId).ToList();
        public ObjectId this[int index] => Ids[index];
        public IEnumerator<ObjectId> GetEnumerator() => Ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class PointStyleCollection : StyleCollection<PointStyle> { internal PointStyleCollection(Database database) : base(database) { } }

    public partial class LabelSetStylesRoot
    {
        public StyleCollection<ProfileLabelSetStyle> ProfileLabelSetStyles => new StyleCollection<ProfileLabelSetStyle>(database);
    }

    public partial class PointLabelStylesRoot
    {
        private readonly Database database;
        internal PointLabelStylesRoot(Database database) { this.database = database; }
        public LabelStyleCollection LabelStyles => new LabelStyleCollection(database, "PointLabelStyles");
    }

    public partial class StylesRoot
    {
        public PointStyleCollection PointStyles => new PointStyleCollection(database);
        public StyleCollection<SurfaceStyle> SurfaceStyles => new StyleCollection<SurfaceStyle>(database);
        public StyleCollection<ProfileStyle> ProfileStyles => new StyleCollection<ProfileStyle>(database);
    }

    public partial class LabelStylesRoot
    {
        public PointLabelStylesRoot PointLabelStyles => new PointLabelStylesRoot(database);
    }
}
