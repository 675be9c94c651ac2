/*
 * Turns OKSTRA geometry read through Oklabi into AutoCAD objects. GetLineSegments and
 * GethatchSegments split a line or surface into StraightLine and CircularObject parts: arcs get a
 * third point from PointOnArc, and straight parts get their points from ConvertLine. GetPolyline
 * and GetLoop then build polylines from those parts, with each arc becoming a bulge computed from
 * its three points. GetPolyline and GetFaces append their entities to the given block table record
 * and register them with the given transaction. GetLoop and GetBreakLines only return geometry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using static Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte;

using Oklabi_NET;

using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;


namespace OKSTRA.Model.CivilHelper
{
    public class GeometryConverter
    {
        
        /// <summary>
        /// The kind of entity depends on the segments. With no arcs, or with no segments at all
        /// (All is true on an empty list), it builds a Polyline3d that keeps every Z. With any arc
        /// it builds a 2D Polyline, since only that type carries bulges. Either way the result is
        /// on LayerID and already in TableRecord and the transaction.
        /// </summary>
        public static Entity GetPolyline( GeoLinie OkstraLine,ObjectId LayerID,Transaction ta,BlockTableRecord TableRecord)
        {
            int index = 0;

            var linesegmentcheck = GetLineSegments(OkstraLine);

            Point3d startpoint = ConvertPoint(OkstraLine.GibAnfangsPunkt());
            Point3d endpoint = ConvertPoint(OkstraLine.GibEndPunkt());

            if (linesegmentcheck.All(a => a.GetType() == typeof(StraightLine)))
            {
                // A line of straight parts (as the export writes it) gives their points; a line of
                // points gives those.
                var vertices = linesegmentcheck.Count > 0 ? linesegmentcheck.SelectMany(l => ((StraightLine)l).Vertices).ToList() : ConvertLine(OkstraLine);
                var polyline3D = new Polyline3d();
                // The defaults first: they set the current layer, which the mapped layer replaces.
                polyline3D.SetDatabaseDefaults();
                polyline3D.LayerId = LayerID;
                // The polyline joins the block and the transaction before any vertex is appended.
                // Each vertex is then registered with the same transaction, so it is committed
                // along with the polyline.
                TableRecord.AppendEntity(polyline3D);
                ta.AddNewlyCreatedDBObject(polyline3D, true);
                foreach (var pt in vertices)
                {
                    PolylineVertex3d v = new PolylineVertex3d(pt);
                    polyline3D.AppendVertex(v);
                    ta.AddNewlyCreatedDBObject(v, true);
                }
                Point3d lastpt = vertices.Last();
                // First and last point are compared within AutoCAD's global tolerance, so a ring
                // whose last point repeats its first becomes a closed polyline.
                if (lastpt.IsEqualTo(vertices.First()))
                {
                    polyline3D.Closed = true;
                }

                return polyline3D;
            }
            else
            {
                Polyline polyline2D = new Polyline();

                // index counts vertices across all segments, so each new vertex goes after the
                // last. Straight parts add all their points with zero bulge; arcs add two
                // vertices.
                foreach (var item in linesegmentcheck)
                {
                    if (item is StraightLine)
                    {
                        foreach (var vertex in ((StraightLine)item).Vertices)
                        {
                            polyline2D.AddVertexAt(index, new Point2d(vertex.X, vertex.Y), 0, 0, 0);
                            index++;
                        }
                    }
                    else if (item is CircularObject)
                    {
                        // The default Plane is the XY plane, so Convert2d simply drops Z.
                        Plane plane = new Plane();

                        // The arc's third point is a point on the arc (PointOnArc). The bulge is tan of
                        // half the difference between the direction start→third point and the
                        // direction third point→end.
                        double arcline1angle = ((CircularObject)item).ArcStartPoint.Convert2d(plane).GetVectorTo(((CircularObject)item).ArcMiddlePoint.Convert2d(plane)).Angle;
                        // Example: start (1,0), middle (0,1), end (-1,0). Start→middle points at
                        // 135° and middle→end at 225°; half the 90° difference is 45°, so the
                        // bulge is tan 45° = 1, a counter-clockwise half circle.
                        double angle = Math.Tan((((CircularObject)item).ArcMiddlePoint.Convert2d(plane).GetVectorTo(((CircularObject)item).ArcEndPoint.Convert2d(plane)).Angle - arcline1angle) / 2);

                        // The bulge sits on the start vertex and shapes the segment to the next
                        // vertex. The end vertex gets bulge 0.
                        polyline2D.AddVertexAt(index, ((CircularObject)item).ArcStartPoint.Convert2d(plane), angle, 0, 0);
                        index++;
                        polyline2D.AddVertexAt(index, ((CircularObject)item).ArcEndPoint.Convert2d(plane), 0, 0, 0);
                        index++;
                    }
                }

                if (startpoint == endpoint)
                {
                    polyline2D.Closed = true;
                }

                // A 2D polyline has a single elevation, the start point's Z; every other Z is
                // dropped.
                polyline2D.Elevation = startpoint.Z;
                polyline2D.SetDatabaseDefaults();
                polyline2D.LayerId = LayerID;
                TableRecord.AppendEntity(polyline2D);
                ta.AddNewlyCreatedDBObject(polyline2D, true);
                return polyline2D;
            }
        }

        /// <summary>
        /// Builds one hatch boundary from a loop of GethatchSegments the same way GetPolyline's arc
        /// branch does. The loop is always closed, and it is returned without a layer and without
        /// being added to any database.
        /// </summary>
        public static Polyline GetLoop(List<OkstraSegments> okstraSegments)
        {

            int index = 0;

            // Holds the Z of the last vertex handled (for an arc, its start point), which becomes
            // the loop's elevation; an empty list leaves 0.
            double Elevationadder = 0;
            Polyline polyline2D = new Polyline();

            foreach (var item in okstraSegments)
            {
                if (item is StraightLine)
                {
                    foreach (var vertex in ((StraightLine)item).Vertices)
                    {
                        polyline2D.AddVertexAt(index, new Point2d(vertex.X, vertex.Y), 0, 0, 0);
                        Elevationadder = vertex.Z;
                        index++;
                    }

                }
                else if (item is CircularObject)
                {
                    Plane plane = new Plane();

                    double arcline1angle = ((CircularObject)item).ArcStartPoint.Convert2d(plane).GetVectorTo(((CircularObject)item).ArcMiddlePoint.Convert2d(plane)).Angle;
                    double angle = Math.Tan((((CircularObject)item).ArcMiddlePoint.Convert2d(plane).GetVectorTo(((CircularObject)item).ArcEndPoint.Convert2d(plane)).Angle - arcline1angle) / 2);

                    polyline2D.AddVertexAt(index, ((CircularObject)item).ArcStartPoint.Convert2d(plane), angle, 0, 0);
                    index++;
                    polyline2D.AddVertexAt(index, ((CircularObject)item).ArcEndPoint.Convert2d(plane), 0, 0, 0);
                    index++;
                    Elevationadder = ((CircularObject)item).ArcStartPoint.Z;
                }

            }

            polyline2D.Closed = true;
            polyline2D.Elevation = Elevationadder;

            return polyline2D;
        }

        /// <summary>
        /// Keeps, in enumerator order, only the members that are GeoPunkt, as 3D points; other
        /// members are skipped.
        /// </summary>
        public static List<Point3d> ConvertLine(GeoLinie OkstraLine)
        {
            List<Point3d> points = new List<Point3d>();

            var enumerator = ((Geometrie)OkstraLine).GibEnumerator();

            while (enumerator.MoveNext())
            {
                if (enumerator.Current is Geometrie)
                {
                    if (enumerator.GibObjekt<Geometrie>() is GeoPunkt o)
                        points.Add(new(o.X(), o.Y(), o.Z()));
                }

            }
            enumerator.Vernichte();

            return points;
        }

        /// <summary>
        /// The middle of the arc, from its centre: on the minor arc (a half circle is taken
        /// counter-clockwise, as AutoCAD draws arcs and circles).
        /// </summary>
        public static GeoPunkt PointOnArc(GeoKreisbogen arc)
        {
            // Only X and Y are used. The radius is the centre-to-start distance in the plane, and
            // the result takes the start point's Z.
            GeoPunkt c = arc.GibZentrum(), a = arc.GibAnfangsPunkt(), e = arc.GibEndPunkt();
            double r = Math.Sqrt((a.X() - c.X()) * (a.X() - c.X()) + (a.Y() - c.Y()) * (a.Y() - c.Y()));
            var toMiddle = new Vector2d((a.X() + e.X()) / 2 - c.X(), (a.Y() + e.Y()) / 2 - c.Y());
            // For a half circle the chord midpoint falls on the centre, so the chord a→e turned a
            // quarter turn counter-clockwise is used instead. Example: centre (0,0), a (1,0), e
            // (-1,0) gives (0,-2), which scales to the point (0,-1).
            if (toMiddle.Length < 1e-9 * r) toMiddle = new Vector2d(a.Y() - e.Y(), e.X() - a.X());
            // Scaling to length r puts the point on the circle. Example: centre (0,0), a (1,0), e
            // (0,1) gives chord midpoint (0.5,0.5) and result about (0.707,0.707).
            toMiddle = toMiddle.GetNormal() * r;
            return GeoPunkt.Erzeuge(Koordinate.Erzeuge(c.X() + toMiddle.X, c.Y() + toMiddle.Y, a.Z()));
        }

        public static Point3d ConvertPoint(GeoPunkt OkstraPunkt)
        {

            return new Point3d(OkstraPunkt.X(), OkstraPunkt.Y(), OkstraPunkt.Z());
        }

        /// <summary>
        /// Each member the surface's enumerator yields becomes one loop, converted as in
        /// GetLineSegments. A member that is not Geometrie still adds an empty list, so the loops
        /// match the enumerator in order and count.
        /// </summary>
        public static List<List<OkstraSegments>> GethatchSegments(GeoFlaeche OkstraHatch)
        {
            List<List<OkstraSegments>> returnvalue = new List<List<OkstraSegments>>();

            var enumerator = ((Geometrie)OkstraHatch).GibEnumerator();

            while (enumerator.MoveNext())
            {
                List<OkstraSegments> loop = new List<OkstraSegments>();
                if (enumerator.Current is Geometrie allgemeinesGeometrieobjekt)
                {
                    foreach (var item in allgemeinesGeometrieobjekt.GibKomponenten())
                    {
                        if (item is GeoKreisbogen)
                        {
                            GeoKreisbogen kreisbogen = (GeoKreisbogen)item;
                            loop.Add(new CircularObject(kreisbogen.GibAnfangsPunkt(), kreisbogen.GibEndPunkt(), PointOnArc(kreisbogen)));
                        }
                        else if (item is GeoLinie)
                        {
                            GeoLinie line = (GeoLinie)item;

                            loop.Add(new StraightLine(ConvertLine(line)));
                        }

                    }
                }
                returnvalue.Add(loop);
            }

            enumerator.Vernichte();

            return returnvalue;
        }

        /// <summary>
        /// Makes one Face per triangle from the first three points of hat_Punkte, with every
        /// edge-visibility flag set, and returns the new ids. No layer is assigned, so each face
        /// keeps the one SetDatabaseDefaults gives it.
        /// </summary>
        public static ObjectIdCollection GetFaces(Transaction ta,BlockTableRecord TableRecord, HashSet<Dreieck> Triangles)
        {
            ObjectIdCollection col = new ObjectIdCollection();

            foreach (var item in Triangles)
            {
                List<Point3d> pts = new List<Point3d>();

                foreach (var pt in item.hat_Punkte)
                {
                    pts.Add(ConvertPoint(pt.Punktgeometrie));
                }

                Autodesk.AutoCAD.DatabaseServices.Face face = new Autodesk.AutoCAD.DatabaseServices.Face(pts[0], pts[1], pts[2], true, true, true, true);

                face.SetDatabaseDefaults();
                TableRecord.AppendEntity(face);
                ta.AddNewlyCreatedDBObject(face, true);

                col.Add(face.Id);
            }

            return col;
        }

        /// <summary>
        /// Copies each break line's points, in order, into its own collection; nothing is added to
        /// the drawing.
        /// </summary>
        public static List<Point3dCollection> GetBreakLines(HashSet<Bruchkante> Okbreaklines)
        {
            List<Point3dCollection> breaklines = new List<Point3dCollection>();

            foreach (var item in Okbreaklines)
            {
                Point3dCollection loop = new Point3dCollection();

                foreach (var pt in item.hat_Punkt)
                {
                    loop.Add(ConvertPoint(pt.Punktgeometrie));
                }
                breaklines.Add(loop);
            }

            return breaklines;
        }

        /// <summary>
        /// Each GeoKreisbogen component becomes a CircularObject, and each GeoLinie becomes a
        /// StraightLine; other components are dropped. If no component is either, the list is empty
        /// and GetPolyline rebuilds the line from ConvertLine.
        /// </summary>
        public static List<OkstraSegments> GetLineSegments(GeoLinie OkstraLine)
        {
            List<OkstraSegments> returnvalue = new List<OkstraSegments>();

            foreach (var item in ((Geometrie)OkstraLine).GibKomponenten())
            {
                if(item is GeoKreisbogen)
                {
                    GeoKreisbogen kreisbogen = (GeoKreisbogen)item;
                    returnvalue.Add(new CircularObject(kreisbogen.GibAnfangsPunkt(), kreisbogen.GibEndPunkt(), PointOnArc(kreisbogen)));
                }
                else if(item is GeoLinie)
                {
                    GeoLinie line = (GeoLinie)item;

                    returnvalue.Add(new StraightLine(ConvertLine(line)));
                }
            }

            return returnvalue;
        }
    }
}
