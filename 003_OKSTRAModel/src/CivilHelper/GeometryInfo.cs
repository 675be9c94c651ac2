/*
 * Holds geometry in the shape the converters use and turns AutoCAD polylines back into it.
 * OkstraSegments is the shared base: StraightLine carries a run of points and CircularObject three
 * points of an arc, and both fill StartPoint and EndPoint from them. GeometryInfo gathers lists of
 * segments, triangles, point collections, alignment and profile entities, all created empty so
 * callers can add to them without null checks.
 */
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

using static Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte;
using Oklabi_NET;


namespace OKSTRA.Model.CivilHelper
{
    public class GeometryInfo
    {

        public List<List<OkstraSegments>> HatchObject { get; set; }

        public List<OkstraSegments> LineObject { get; set; }
        public List<Triangle> Triangles { get; set; }

        public List<Point3dCollection> vertices { get; set; }

        public List<OkstraAlignmentEntity> AlignmentEntities { get; set; }

        public List<ProfileEntity> ProfileEntities { get; set; }

        public GeometryInfo()
        {
            Triangles = new List<Triangle>();
            vertices = new List<Point3dCollection>();
            AlignmentEntities = new List<OkstraAlignmentEntity>();
            ProfileEntities = new List<ProfileEntity>();
            HatchObject = new List<List<OkstraSegments>>();
            LineObject = new List<OkstraSegments>();
        }

        /// <summary>
        /// Reads the segment type at each vertex index. Arcs become CircularObject and lines become
        /// two-point StraightLine, in polyline order; any other type adds nothing.
        /// </summary>
        public List<OkstraSegments> GetPolylineSegments(Polyline entpoly)
        {
            List<OkstraSegments> polylinesegments = new List<OkstraSegments>();
            for (int i = 0; i < entpoly.NumberOfVertices; i++)
            {
                var SegType = entpoly.GetSegmentType(i);

                if (SegType == SegmentType.Arc)
                {
                    var arc = entpoly.GetArcSegmentAt(i);
                    // The point at the parameter halfway between the start and end angle becomes
                    // the arc's third point.
                    Point3d secondpoint = arc.EvaluatePoint((arc.EndAngle + arc.StartAngle) / 2);
                    CircularObject circularObject = new CircularObject(arc.StartPoint, arc.EndPoint, secondpoint);
                    polylinesegments.Add(circularObject);

                }
                else if (SegType == SegmentType.Line)
                {
                    var line = entpoly.GetLineSegmentAt(i);
                    // The points are added after construction, so this StraightLine's StartPoint
                    // and EndPoint stay at their default values.
                    StraightLine straightLine = new StraightLine();
                    straightLine.Vertices.Add(line.StartPoint);
                    straightLine.Vertices.Add(line.EndPoint);
                    polylinesegments.Add(straightLine);
                }

            }

            return polylinesegments;
        }


    }

    public class OkstraSegments
    {
        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
    }

    public class StraightLine : OkstraSegments
    {
        private List<Point3d> _vertices;
        public List<Point3d> Vertices
        {
            get { return _vertices; }
            // Assigning a list sets StartPoint and EndPoint from its first and last point. An
            // empty list leaves them unchanged, and later edits to the list never update them.
            set
            {
                _vertices = value;
                if (_vertices.Count > 0)
                {
                    StartPoint = _vertices.First();
                    EndPoint = _vertices.Last();
                }
            }
        }

        public StraightLine()
        {
            Vertices = new List<Point3d>();
        }

        public StraightLine(List<Point3d> vertices)
        {
            Vertices = vertices;
        }


    }
    public class CircularObject : OkstraSegments
    {
        public Point3d ArcStartPoint { get; set; }
        public Point3d ArcEndPoint { get; set; }
        public Point3d ArcMiddlePoint { get; set; }

        public CircularObject(Point3d Start, Point3d End, Point3d Middle)
        {
            this.ArcStartPoint = Start;
            this.ArcEndPoint = End;
            this.ArcMiddlePoint = Middle;
            this.StartPoint = Start;
            this.EndPoint = End;
        }

        /// <summary>
        /// The Oklabi points go through ConvertPoint, so both constructors end up filling the same
        /// five points.
        /// </summary>
        public CircularObject(GeoPunkt Start, GeoPunkt End, GeoPunkt Middle)
        {
            this.ArcStartPoint = GeometryConverter.ConvertPoint(Start);
            this.ArcEndPoint = GeometryConverter.ConvertPoint(End);
            this.ArcMiddlePoint = GeometryConverter.ConvertPoint(Middle);
            StartPoint = this.ArcStartPoint;
            EndPoint = ArcEndPoint;
        }
    }

    /// <summary>
    /// Stores three corners in the order given, with no checks.
    /// </summary>
    public class Triangle
    {
        public Point3d Point1 { get; set; }
        public Point3d Point2 { get; set; }
        public Point3d Point3 { get; set; }

        public Triangle(Point3d p1,Point3d p2,Point3d p3)
        {
            this.Point1 = p1;
            this.Point2 = p2;
            this.Point3 = p3;
        }
    }
}
