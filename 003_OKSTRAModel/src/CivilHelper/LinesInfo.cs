/*
 * Turns a drawing curve into GeometryInfo made of straight vertex chains and three-point circular
 * segments. GetLineInfo is the factory: it picks a subclass from the curve's runtime type name,
 * and each subclass casts the stored curve back to its own type inside GetSegments. Lines and 2D
 * and 3D polylines become one StraightLine, and lightweight polylines are split by GeometryInfo.
 * Arcs become one CircularObject and circles become two. A feature line is converted by running
 * the factory again on its base curve.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Linq;

namespace OKSTRA.Model.CivilHelper
{
    public abstract class LinesInfo
    {
        /// <summary>
        /// The constructor sets this once and each subclass reads it, casting it back to its
        /// concrete type. GetIsClosed reads Closed from the same curve.
        /// </summary>
        protected Curve LineToExport { get; }

        public bool GetIsClosed() => this.LineToExport.Closed;


        /// <summary>
        /// Any DBObject is accepted but cast to Curve at once, so a non-curve throws
        /// InvalidCastException here.
        /// </summary>
        public LinesInfo(DBObject lineToExport)
        {
            this.LineToExport = (Curve)lineToExport;
        }

        public abstract GeometryInfo GetSegments(Transaction trans);

        public static LinesInfo GetLineInfo(DBObject CivilCurveObject)
        {
            // Matching uses the simple class name without namespace. A subclass with any other
            // name falls through to default and gets null, and a caller that calls GetSegments on
            // that null throws NullReferenceException.
            string name = ((Curve)CivilCurveObject).GetType().Name;
            switch (name)
            {
                case "Line":
                    return new LineObject(CivilCurveObject);
                case "Polyline3d":
                    return new Poly3dObject(CivilCurveObject);
                case "Polyline2d":
                    return new Poly2dObject(CivilCurveObject);
                case "Polyline":
                    return new PolyObject(CivilCurveObject);
                // Both names build a FeatureObject, which converts the base curve.
                case "AutoCorridorFeatureLine":
                case "FeatureLine":
                    return new FeatureObject(CivilCurveObject);
                case "Arc":
                    return new ArcObject(CivilCurveObject);
                case "Circle":
                    return new CircleObject(CivilCurveObject);
                default:
                    return null;
            }
        }
    }

    internal class LineObject : LinesInfo
    {
        public LineObject(DBObject lineToExport) : base(lineToExport) { }

        public override GeometryInfo GetSegments(Transaction ta)
        {
            // A line becomes one StraightLine with exactly two vertices, start then end.
            Autodesk.AutoCAD.DatabaseServices.Line line = (Autodesk.AutoCAD.DatabaseServices.Line)this.LineToExport;
            var geo = new GeometryInfo();            
            StraightLine so = new StraightLine();
            so.Vertices.Add(line.StartPoint);
            so.Vertices.Add(line.EndPoint);
            geo.LineObject.Add(so);
            return geo;

        }
    }

    internal class Poly3dObject : LinesInfo
    {
        public Poly3dObject(DBObject lineToExport) : base(lineToExport) { }
        public override GeometryInfo GetSegments(Transaction ta)
        {
            Autodesk.AutoCAD.DatabaseServices.Polyline3d poly = (Autodesk.AutoCAD.DatabaseServices.Polyline3d)this.LineToExport;
            var geo = new GeometryInfo();
            StraightLine so = new StraightLine();
            bool b3d = true;
            // The first pass reads vertices by ObjectId through the transaction. Any exception
            // here switches to the second pass.
            try {
                foreach (ObjectId id in poly)
                {
                    PolylineVertex3d pt = (PolylineVertex3d)ta.GetObject(id, OpenMode.ForRead);
                    so.Vertices.Add(pt.Position);
                }
                // For a closed polyline the first vertex is appended again, so A,B,C,D becomes
                // A,B,C,D,A and the closing segment is explicit. On an empty polyline First()
                // throws and is caught.
                if (poly.Closed)
                {
                    so.Vertices.Add(so.Vertices.First());
                }
            }
            catch
            {
                b3d = false;
            }
            if (!b3d)
            {
                // The second pass enumerates the polyline as PolylineVertex3d objects and appends
                // to the same StraightLine. If this also throws, the vertices collected so far are
                // returned without an error.
                try 
                {
                    foreach (PolylineVertex3d pt in poly)
                    {
                        so.Vertices.Add(pt.Position);
                    }
                    if (poly.Closed)
                    {
                        so.Vertices.Add(so.Vertices.First());
                    }
                }
                catch { }
            }
            
            geo.LineObject.Add(so);
            return geo;
        }
    }

    internal class Poly2dObject : LinesInfo
    {
        public Poly2dObject(DBObject lineToExport) : base(lineToExport) { }
        public override GeometryInfo GetSegments(Transaction ta)
        {
            var geo = new GeometryInfo();
            Autodesk.AutoCAD.DatabaseServices.Polyline2d poly = (Autodesk.AutoCAD.DatabaseServices.Polyline2d)this.LineToExport;
            StraightLine so = new StraightLine();
            foreach (ObjectId id in poly)
            {
                Vertex2d pt = (Vertex2d)ta.GetObject(id, OpenMode.ForRead);
                // Each Vertex2d Position is copied into a new Point3d, Z included. There is no try
                // here, so any failure propagates to the caller.
                so.Vertices.Add(new Point3d(pt.Position.X, pt.Position.Y, pt.Position.Z));
            }
            if (poly.Closed)
            {
                // The same closing rule as Poly3dObject applies. An empty closed polyline makes
                // First() throw InvalidOperationException up to the caller.
                so.Vertices.Add(so.Vertices.First());
            }
            geo.LineObject.Add(so);
            return geo;
        }
    }

    internal class PolyObject : LinesInfo
    {
        public PolyObject(DBObject lineToExport) : base(lineToExport) { }

        public override GeometryInfo GetSegments(Transaction trans)
        {
            GeometryInfo geo = new GeometryInfo();
            Autodesk.AutoCAD.DatabaseServices.Polyline poly = (Autodesk.AutoCAD.DatabaseServices.Polyline)this.LineToExport;
            // GeometryInfo.GetPolylineSegments does the segmentation, and its result replaces the
            // LineObject list of the new GeometryInfo.
            geo.LineObject = geo.GetPolylineSegments(poly);
            return geo;
        }
    }

    internal class FeatureObject : LinesInfo
    {
        public FeatureObject(DBObject lineToExport) : base(lineToExport) { }
        public override GeometryInfo GetSegments(Transaction trans)
        {
            var feature = ((Autodesk.Civil.DatabaseServices.FeatureLine)this.LineToExport).BaseCurve;
            // The result has the shape produced by the base curve's converter. If the base curve's
            // type is not matched, GetLineInfo returns null and this line throws.
            return LinesInfo.GetLineInfo(feature).GetSegments(trans);
            
        }

    }

    internal class ArcObject : LinesInfo
    {
        public ArcObject(DBObject lineToExport) : base(lineToExport) { }
        public override GeometryInfo GetSegments(Transaction trans)
        {
            GeometryInfo geo = new GeometryInfo();
            Autodesk.AutoCAD.DatabaseServices.Arc arc = (Autodesk.AutoCAD.DatabaseServices.Arc)this.LineToExport;
            // The middle point is taken at half the arc length, giving a third point between the
            // ends. For radius 10 at the origin from 0° to 90°, start (10,0), end (0,10) and
            // middle about (7.07,7.07).
            CircularObject calist = new CircularObject(Start: arc.StartPoint, End: arc.EndPoint, Middle: arc.GetPointAtDist(arc.Length / 2));
            geo.LineObject.Add(calist);
            return geo;

        }
    }

    internal class CircleObject : LinesInfo
    {
        public CircleObject(DBObject lineToExport) : base(lineToExport) { }
        public override GeometryInfo GetSegments(Transaction trans)
        {
            GeometryInfo geo = new GeometryInfo();
            Autodesk.AutoCAD.DatabaseServices.Circle arc = (Autodesk.AutoCAD.DatabaseServices.Circle)this.LineToExport;
            // A single start/middle/end triple cannot describe a full circle because its start and
            // end coincide, so it is split at parameters 0, π and 2π with middles at π/2 and 3π/2.
            // For radius 5 at the origin with normal along Z, that gives (5,0)→(0,5)→(-5,0), then
            // (-5,0)→(0,-5)→(5,0).
            CircularObject calist1 = new CircularObject(Start: arc.GetPointAtParameter(0), End: arc.GetPointAtParameter(Math.PI), Middle: arc.GetPointAtParameter(Math.PI / 2));
            CircularObject calist2 = new CircularObject(Start: arc.GetPointAtParameter(Math.PI), End: arc.GetPointAtParameter(2* Math.PI), Middle: arc.GetPointAtParameter(Math.PI*1.5d));
            geo.LineObject.Add(calist1);
            geo.LineObject.Add(calist2);
            return geo;
        }
    }
}
