// Stand-in for Civil's alignment styles and alignment label set styles (CivilDocument.Styles.AlignmentStyles,
// Styles.LabelSetStyles.AlignmentLabelSetStyles): style objects of the drawing, found by type.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil.DatabaseServices.Styles
{
    public partial class AlignmentStyle : StyleBase { }
    public partial class AlignmentLabelSetStyle : StyleBase { }

    public partial class StylesRoot
    {
        public StyleCollection<AlignmentStyle> AlignmentStyles => new StyleCollection<AlignmentStyle>(database);
        public LabelSetStylesRoot LabelSetStyles => new LabelSetStylesRoot(database);
    }

    public partial class LabelSetStylesRoot
    {
        private readonly Database database;
        internal LabelSetStylesRoot(Database database) { this.database = database; }
        public StyleCollection<AlignmentLabelSetStyle> AlignmentLabelSetStyles => new StyleCollection<AlignmentLabelSetStyle>(database);
    }
}
