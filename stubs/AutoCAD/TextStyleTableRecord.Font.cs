// Stand-in for TextStyleTableRecord.Font (Autodesk.AutoCAD.DatabaseServices) and the FontDescriptor of
// Autodesk.AutoCAD.GraphicsInterface: the type face of a style, by default its font file's name.
namespace Autodesk.AutoCAD.GraphicsInterface
{
    public partial struct FontDescriptor
    {
        public FontDescriptor(string typeFace, bool bold, bool italic, int characterSet, int pitchAndFamily) { TypeFace = typeFace; }
        public string TypeFace { get; }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class TextStyleTableRecord
    {
        public GraphicsInterface.FontDescriptor Font => new GraphicsInterface.FontDescriptor(System.IO.Path.GetFileNameWithoutExtension(FileName), false, false, 0, 0);
    }
}
