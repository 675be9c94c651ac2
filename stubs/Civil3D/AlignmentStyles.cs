// Stand-in for Civil's alignment styles and alignment label set styles (CivilDocument.Styles.AlignmentStyles,
// Styles.LabelSetStyles.AlignmentLabelSetStyles): style objects of the drawing, found by type.
using System.Collections;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil.DatabaseServices.Styles
{
    public partial class AlignmentStyle : StyleBase { }
    public partial class AlignmentLabelSetStyle : StyleBase { }

    /// <summary>The ids of the drawing's styles of one type, in handle order.</summary>
    public class StyleCollectionBase : IEnumerable<ObjectId>
    {
        private readonly Database database;
        private readonly Type type;
        internal StyleCollectionBase(Database database, Type type) { this.database = database; this.type = type; }
        public IEnumerator<ObjectId> GetEnumerator() => database.AllObjects.Where(s => type.IsInstanceOfType(s) && !s.IsErased)
            .OrderBy(s => s.Handle.Value).Select(s => s.ObjectId).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class StylesRoot
    {
        public StyleCollectionBase AlignmentStyles => new StyleCollectionBase(database, typeof(AlignmentStyle));
        public LabelSetStylesRoot LabelSetStyles => new LabelSetStylesRoot(database);
    }

    public partial class LabelSetStylesRoot
    {
        private readonly Database database;
        internal LabelSetStylesRoot(Database database) { this.database = database; }
        public StyleCollectionBase AlignmentLabelSetStyles => new StyleCollectionBase(database, typeof(AlignmentLabelSetStyle));
    }
}
