// Stand-in for AutoCAD.Extensions.EditorInput's editor extensions: zooming to objects. The host has no
// view, so the zoom writes the window it would show (the objects' extents) to the command line.
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace AutoCAD.Extensions.EditorInput
{
    public static class EditorExtensions
    {
        public static void ZoomTo(this Editor editor, ObjectId id) => editor.ZoomTo(new[] { id });

        public static void ZoomTo(this Editor editor, ObjectId[] ids)
        {
            var extents = editor.Document.Database.Wrap(ta =>
            {
                Extents3d? all = null;
                foreach (var id in ids.Where(id => !id.IsNull))
                {
                    var e = ((Entity)ta.GetObject(id, OpenMode.ForRead)).GeometricExtents;
                    if (all is Extents3d x) { x.AddExtents(e); all = x; } else all = e;
                }
                return all;
            });
            if (extents is Extents3d z)
                editor.WriteMessage(string.Format(CultureInfo.InvariantCulture, "\nZoom: ({0:0.###},{1:0.###})-({2:0.###},{3:0.###})\n",
                    z.MinPoint.X, z.MinPoint.Y, z.MaxPoint.X, z.MaxPoint.Y));
        }
    }
}
