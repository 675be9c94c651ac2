// Stand-in for C3D.EmbankmentHatches.EditHatchDialogModel: the settings of an embankment hatch (its
// boundary, layer and colour, and whether the edge lines are drawn with it).
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;

namespace C3D.EmbankmentHatches
{
    public partial class EditHatchDialogModel
    {
        public EditHatchDialogModel(Document document) { Document = document; }
        public Document Document { get; }
        public HatchBoundary Boundary { get; set; }
        /// <summary>The upper and lower curves are drawn into the hatch as well.</summary>
        public bool LinesOn { get; set; }
        public Color HatchColor { get; set; } = Color.FromColorIndex(ColorMethod.ByLayer, 256);
        public ObjectId HatchLayer { get; set; }
    }
}
