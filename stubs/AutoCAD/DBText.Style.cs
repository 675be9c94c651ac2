// Stand-in for DBText.TextStyleName (Autodesk.AutoCAD.DatabaseServices): the name of the text's style.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class DBText
    {
        public string TextStyleName => (TextStyleId.Target as TextStyleTableRecord)?.Name ?? "Standard";
    }
}
