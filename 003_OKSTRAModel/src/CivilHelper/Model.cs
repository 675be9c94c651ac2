/*
 * Plain property holders with no logic: OkstraAlignmentEntity and ProfileEntity only store values,
 * and GeometryInfo keeps a list of each, created empty.
 */
namespace OKSTRA.Model.CivilHelper
{
    public class OkstraAlignmentEntity
    {
        public OkstraAlignmentEntityType Type { get; set; }

        public double StartStation { get; set; }
        public double EndStation { get; set; }
        public double length { get; set; }

        public double StartDirection { get; set; }
        public double StartRadius { get; set; }
        public double EndRadius { get; set; }

        public Autodesk.AutoCAD.Geometry.Point3d StartPoint { get; set; }
        public Autodesk.AutoCAD.Geometry.Point3d EndPoint { get; set; }

        public double Parameter { get; set; }

    }

    public class ProfileEntity
    {
        public double Elevation { get; set; }
        public double Station { get; set; }

        public double Radius { get; set; }
    }
}
