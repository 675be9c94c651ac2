/*
 * Converts a MapGuide polygon or curve polygon into an AutoCAD point list plus an area and a
 * centroid, all computed once in the constructor. Plain polygons take their area and centroid from
 * MapGuide and read the exterior ring. Curve polygons walk their segments and approximate each arc
 * by points spaced ArcInterval apart along it. Any other geometry type leaves Vertices empty, Area
 * 0 and Centriod at the origin. Errors are absorbed at several levels with fallbacks: a tiny
 * buffer of the geometry, a polyline area, a bounding-box centre, or the origin point.
 */
using System;
using Autodesk.AutoCAD.Geometry;
using OSGeo.MapGuide;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace Grunderwerb.Geospatial.Data;
public class GeometryInformation
{
    public MgGeometry Geometry { get; set; }
    private double _Area;
    public double Area
    {
        get
        {
            return _Area;
        }
        set
        {
            _Area = value;
        }
    }
    public Point3d Centriod { get; set; }
    public Point3dCollection Vertices { get; set; }
    private double ArcInterval { get; set; }

    public GeometryInformation(MgGeometry geometry, double arcInterval)
    {
        Geometry = geometry;
        // ArcInterval must be set before GetVertices runs, because arc sampling reads it.
        // GetVertices also fills Area and Centriod, and the curve path may replace Geometry.
        ArcInterval = arcInterval;
        Vertices = new Point3dCollection();
        Vertices = GetVertices();
    }

    private Point3dCollection GetVertices()
    {
        Point3dCollection Vertices = new Point3dCollection();
        if (Geometry.GeometryType == MgGeometryType.CurvePolygon)
        {
            Vertices = GetCurvePolygonInformation();
        }
        else if (Geometry.GeometryType == MgGeometryType.Polygon)
        {
            Vertices = GetPolygonInformation();
        }
        return Vertices;
    }

    private Point3dCollection GetPolygonInformation()
    {
        var mgPolygon = (MgPolygon)Geometry;
        Area = mgPolygon.Area;
        Centriod = ConvertToPoint3D(mgPolygon.Centroid);
        return GetParcelBoundary(Geometry);
    }


    private Point3dCollection GetCurvePolygonInformation()
    {
        Point3dCollection points = new Point3dCollection();
        // Only the exterior ring is traced; interior rings contribute no vertices.
        MgCurveRing exteriorRing = ((Geometry as MgCurvePolygon).ExteriorRing);
        int segmentCount = exteriorRing.Count;
        var firstPoint = new Point3d();
        var lastPoint = new Point3d();
        Polyline polyline = new Polyline();
        try
        {
            for (int i = 0; i < segmentCount; i++)
            {
                var segment = exteriorRing.GetSegment(i);
                MgArcSegment? mgArcSegment;
                Point3dCollection arcPoints = new Point3dCollection();
                if (segment is MgArcSegment)
                {
                    mgArcSegment = ((segment as MgArcSegment));
                    // The three-point arc through the start, control and end coordinates is
                    // converted to an Arc entity so it can be sampled by distance along its
                    // length.
                    var planarArc = new Autodesk.AutoCAD.Geometry.CircularArc3d(
                    ConvertToPoint3D(mgArcSegment.StartCoordinate), ConvertToPoint3D(mgArcSegment.ControlCoordinate), ConvertToPoint3D(mgArcSegment.EndCoordinate));
                    var _arcArc = ConvertCircularArcToArc(planarArc);
                    arcPoints = GetVertices(_arcArc);
                    // The first arc adds its start point, its sampled interior points and its end
                    // point. It also sets lastPoint, which the next arc checks to see whether it
                    // connects.
                    if (i == 0)
                    {
                        firstPoint = ConvertToPoint3D(segment.GetStartCoordinate());
                        lastPoint = ConvertToPoint3D(((MgArcSegment)segment).GetEndCoordinate());
                        points.Add(firstPoint);
                        foreach (Point3d point in arcPoints)
                        {
                            points.Add(point);
                        }
                        points.Add(lastPoint);
                    }
                    else
                    {
                        var startPt = ConvertToPoint3D(segment.GetStartCoordinate());
                        var endPt = ConvertToPoint3D(((MgArcSegment)segment).GetEndCoordinate());

                        // A later arc is appended only when its start equals the previous end, and
                        // its start is not added again. An arc that does not connect is dropped,
                        // which leaves a straight edge to the next kept point.
                        if (lastPoint == startPt)
                        {
                            foreach (Point3d point in arcPoints)
                            {
                                points.Add(point);
                            }

                            points.Add(endPt);

                            lastPoint = ConvertToPoint3D(((MgArcSegment)segment).GetEndCoordinate());
                            firstPoint = ConvertToPoint3D(((MgArcSegment)segment).GetStartCoordinate());
                        }
                    }
                }
                else if (segment is MgLinearSegment)
                {
                    // Every coordinate of a linear segment is appended, and lastPoint tracks the
                    // last one so a following arc can check that it connects.
                    var coordinateIterator = (segment as MgLinearSegment).GetCoordinates();
                    while (coordinateIterator.MoveNext())
                    {
                        var point = ConvertToPoint3D(coordinateIterator.GetCurrent());
                        points.Add(point);
                        lastPoint = point;
                    }
                }
            }
        }
        catch
        {
            // Any failure while tracing falls back to a 0.001 buffer of the geometry. If the
            // buffer is a plain polygon, its exterior ring replaces the points; otherwise the
            // points collected before the failure remain. The buffered geometry also replaces
            // Geometry, so the centroid, the area and the Geometry seen by callers come from it.
            Geometry = Geometry.Buffer(0.001, null);
            if (Geometry.GeometryType == MgGeometryType.Polygon)
            {
                points = GetParcelBoundary(Geometry);
            }
        }

        int verticesCount = points.Count;
        for (int i = 0; i < verticesCount; i++)
        {
            // This closed 2D polyline (Z dropped, zero bulges) only supplies the fallback extents
            // and area.
            polyline.AddVertexAt(i, new Autodesk.AutoCAD.Geometry.Point2d(points[i].X, points[i].Y), 0, 1, 1);
        }

        polyline.Closed = true;
        var ext = polyline.GeometricExtents;
        // The fallback centroid is the centre of the bounding box: extents from (0,0) to (10,4)
        // give (5,2).
        var personalextCentriod = ext.MinPoint + (ext.MaxPoint - ext.MinPoint) / 2.0;

        try
        {
            if (Geometry.Centroid != null)
            {
                Centriod = ConvertToPoint3D(Geometry.Centroid);
            }
            else
            {
                Centriod = personalextCentriod;
            }
        }
        catch
        {
            Centriod = personalextCentriod;
        }
        try
        {
            // A zero or NaN area from MapGuide falls back to the polyline area, which uses
            // straight edges through the sampled points.
            if (Geometry.Area != 0 && !Double.IsNaN(Geometry.Area))
            {
                Area = Geometry.Area;
            }
            else
            {
                Area = polyline.Area;
            }
        }
        catch
        {
            Area = polyline.Area;
        }
        return points;
    }

    private Arc ConvertCircularArcToArc(CircularArc3d arc)
    {
        var startDirection = arc.ReferenceVector;
        var plane = new Plane(arc.Center, arc.Normal);
        // CircularArc3d measures its angles from ReferenceVector, while an Arc measures them from
        // the x-axis of its plane. Adding the reference vector's angle on that plane moves both
        // angles into the Arc's frame, so the sampled arc lies where the three-point arc did.
        var rotation = startDirection.AngleOnPlane(plane);
        return new Arc(arc.Center, arc.Normal, arc.Radius, arc.StartAngle + rotation, arc.EndAngle + rotation);




    }

    /// <summary>
    /// Returns interior points only, spaced ArcInterval apart by arc length from the start; callers
    /// add the start and end themselves. Sampling stops once the straight distance from the last
    /// point to the end is ArcInterval or less. For a gently curved arc of length 10 with interval
    /// 3, points at 3, 6 and 9 are taken. An arc whose first sample already lies within the
    /// interval of its end yields no points.
    /// </summary>
    private Point3dCollection GetVertices(Arc arc)
    {
        Point3dCollection curvePoints = new Point3dCollection();
        if (arc == null)
        {
            return curvePoints;
        }
        double ArcInterval = this.ArcInterval;
        try
        {
            var pointOnArc = ArcInterval;

            var LastPoint = arc.StartPoint;
            var arcEndPoint = arc.EndPoint;
            var newPt = arc.GetPointAtDist(pointOnArc);
            var DistanceTo = newPt.DistanceTo(arcEndPoint);
            while (DistanceTo > ArcInterval)
            {
                newPt = arc.GetPointAtDist(pointOnArc);
                curvePoints.Add(newPt);
                DistanceTo = newPt.DistanceTo(arcEndPoint);
                pointOnArc += ArcInterval;
            }
        }
        catch
        {
            // On any exception the start and end points are appended after whatever was sampled so
            // far.
            curvePoints.Add(arc.StartPoint);
            curvePoints.Add(arc.EndPoint);
        }

        return curvePoints;
    }
    /// <summary> Konvertiert Geometry  zu Coordinaten 
    /// </summary> 
    private static Point3dCollection GetParcelBoundary(MgGeometry geometry)
    {
        var points = new Point3dCollection();
        try
        {
            // Only the exterior ring is read. A geometry that is not an MgPolygon makes the cast
            // null, and the resulting exception leaves the collection empty.
            var coordinateIterator = (geometry as MgPolygon).GetExteriorRing().GetCoordinates();
            while (coordinateIterator.MoveNext())
            {
                var point = ConvertToPoint3D(coordinateIterator.GetCurrent());
                points.Add(point);
            }
        }
        catch
        {
            // ignored
        }
        return points;
    }


    /// <summary> Konvertiert MgCoordinate zu Point3D </summary>
    private static Point3d ConvertToPoint3D(OSGeo.MapGuide.MgCoordinate Coordinate)
    {
        Point3d point = new Point3d();
        try
        {
            // A missing Z arrives as NaN and becomes 0. Any exception, such as one from a null
            // coordinate, returns the origin point.
            if (Double.IsNaN(Coordinate.Z))
            {
                point = new Point3d(Coordinate.X, Coordinate.Y, 0);
            }
            else
            {
                point = new Point3d(Coordinate.X, Coordinate.Y, Coordinate.Z);
            }
        }
        catch { }
        return point;
    }

    private static Point3d ConvertToPoint3D(OSGeo.MapGuide.MgPoint ParcelPoint)
    {

        Point3d point = new Point3d();
        try
        {
            // Z is handled the same way as in the coordinate overload; a null point or a failed
            // read also yields the origin.
            var coordinate = ParcelPoint.GetCoordinate();
            if (Double.IsNaN(coordinate.Z))
            {
                point = new Point3d(coordinate.X, coordinate.Y, 0);
            }
            else
            {
                point = new Point3d(coordinate.X, coordinate.Y, coordinate.Z);
            }
        }
        catch { }
        return point;
    }
}
