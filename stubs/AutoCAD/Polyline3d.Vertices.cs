// Stand-in for building a Polyline3d (Autodesk.AutoCAD.DatabaseServices): a vertex at a position, appended
// to a polyline that is in the drawing (it becomes the vertex's owner).
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class PolylineVertex3d
    {
        public PolylineVertex3d() { }
        public PolylineVertex3d(Point3d position) { Position = position; }
    }

    public partial class Polyline3d
    {
        public ObjectId AppendVertex(PolylineVertex3d vertex)
        {
            if (Database == null)
                throw new Runtime.Exception(Runtime.ErrorStatus.NotInDatabase, "Append the polyline to the drawing before its vertices.");
            return Database.AddObject(vertex, ObjectId);
        }
    }
}
