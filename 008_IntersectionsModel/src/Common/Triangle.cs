/*
 * Builds a rounded, triangle-shaped outline at an intersection corner from construction geometry:
 * circles, offset alignments, tangent lines and 0.5-radius fillets. The six boundary curves go to
 * CivilHelper.CreateFeatureLine, and the returned feature line id is the method's result. Both
 * methods append their helper entities to Record inside the caller's transaction and erase them
 * afterwards, on success and on failure alike. CreateTriangle places the rounded tip from a
 * 25-radius arc between an offset lane and a circle at L1's end. CreateTriangleWithLength places
 * it where a lane offset by length from MRoadOffset meets the circle around A1.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Intersections.Model.Settings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Intersections.Model.Common
{
    /// <summary>
    /// Holds no state; every member is static and works only through the transaction and record
    /// passed in.
    /// </summary>
    public class Triangle
    {


        /// <summary>
        /// Creates a triangle with 3 sides based on the given parameters,
        /// and returns the id of the feature line that outlines it.
        /// </summary>
        /// <param name="_Settings">The IntersectionSetting.</param>
        /// <param name="MRoadOffset">The MRoadOffset.</param>
        /// <param name="intersection">The intersection.</param>
        /// <param name="A1">A1 arc Object.</param>
        /// <param name="L1">L1 Line Object.</param>
        /// <param name="PointInTheRegion">PointInTheRegion.</param>
        /// <param name="ta">the database Transaction object.</param>
        /// <param name="Record">Database record object.</param>
        /// <param name="IsAddNew">Check if its new or of existing.</param>
        /// <param name="OldTriangleID">Existing FeatureLine Id.</param>
        /// <returns>returns a new ObjectId</returns>
        public static ObjectId CreateTriangle(IntersectionSettings _Settings, Alignment MRoadOffset, Intersection intersection, Arc A1, Line L1, Point3d PointInTheRegion, Transaction ta, BlockTableRecord Record, bool IsAddNew, ObjectId OldTriangleID)
        {
            // Stays the default null ObjectId unless CreateFeatureLine is reached, so the catch
            // path returns a null id that callers can test with IsNull.
            ObjectId returnid = new ObjectId();
            // This runs before the try block, so a failure to open or cast the main alignment
            // reaches the caller instead of producing a null id.
            _ = (Alignment)ta.GetObject(_Settings.MainAlignment, OpenMode.ForRead);


            // Declared outside the try so the catch block can erase whatever construction entities
            // were already created.
            Circle c1 = null;
            Circle c2 = null;
            Circle c3 = null;
            Alignment Aot = null;
            Alignment Saot = null;
            Arc A4 = null;
            Arc A3 = null;
            Arc A2 = null;
            Arc A1_Offset = null;

            Line L6 = null;
            Line L3 = null;
            Line L2 = null;

            
            try
            {
                // Moves the reference point to location + 2·(point − location), keeping it on the
                // same side but twice as far away; e.g. location (0,0) and point (1,2) give (2,4).
                PointInTheRegion = intersection.Location.TransformBy(Matrix3d.Displacement(intersection.Location.GetVectorTo(PointInTheRegion).MultiplyBy(2)));


                // Concentric with the corner arc and 6.5 wider, e.g. an A1 radius of 12 gives
                // 18.5; the tip centre is later taken on this circle.
                c2 = new Circle(A1.Center, A1.Normal, A1.Radius + 6.5);
                Record.AppendEntity(c2);
                ta.AddNewlyCreatedDBObject(c2, true);


                c3 = new Circle(L1.EndPoint, L1.Normal, 5.5);
                Record.AppendEntity(c3);
                ta.AddNewlyCreatedDBObject(c3, true);



                // Aot lies 3.25 from MRoadOffset, and Saot lies a further 25 out, 28.25 from
                // MRoadOffset on the region side.
                Aot = DropHelper.CreateOffsetLane(ta, MRoadOffset, PointInTheRegion, 3.25);

                Saot = DropHelper.CreateOffsetLane(ta, Aot, PointInTheRegion, 25);


                // Radius 5.5 + 25 = 30.5. A point on Saot at that distance from c3's centre is the
                // centre of a 25-radius circle that touches both c3 and Aot.
                Circle offsetC3 = new Circle(c3.Center, c3.Normal, c3.Radius + 25);
                Point3d temP2 = DropHelper.GetIntersectionPointExtended(Saot, offsetC3, PointInTheRegion);


                Circle fillet2 = new Circle(temP2, c3.Normal, 25);

                // temP3 and temP4 are the touching points of the 25-radius circle with Aot and
                // with c3; A2 runs between them around temP2.
                Point3d temP3 = DropHelper.GetIntersectionPointExtended(fillet2, Aot, PointInTheRegion);

                Point3d temP4 = DropHelper.GetIntersectionPointExtended(fillet2, c3, temP2);

                A2 = CivilHelper.CreateArc(ta, Record, temP3, temP4, temP2, 25, PointInTheRegion);


                // The circle 6 beyond A2 meets c2 at temP5, so the tip centre lies 6 from A2 and
                // 6.5 from A1.
                Point3d temP5 = DropHelper.GetIntersectionPointExtended(new Circle(A2.Center, A2.Normal, A2.Radius + 6), c2, PointInTheRegion);


                // The 0.5-radius tip circle; its tangent lines L2 and L3 form the two sides that
                // meet at the rounded tip.
                c1 = new Circle(temP5, c2.Normal, 0.5);
                Record.AppendEntity(c1);
                ta.AddNewlyCreatedDBObject(c1, true);


                Line L5 = new Line(c2.Center, temP5);


                // Rotating the radius direction by 90° gives the tangent direction at temP. L3
                // starts as a 0.5-long tangent segment and is then stretched to MRoadOffset.
                Point3d temP = DropHelper.GetIntersectionPoint(L5, c1);
                Vector3d vector4 = temP.GetVectorTo(temP5).RotateBy(Math.PI / 2, L5.Normal);
                Point3d temP6 = temP.TransformBy(Matrix3d.Displacement(vector4));

                L3 = new Line(temP, temP6);
                Point3d temP7 = DropHelper.GetIntersectionPointExtended(L3, MRoadOffset, PointInTheRegion);
                L3.EndPoint = temP7;
                Record.AppendEntity(L3);
                ta.AddNewlyCreatedDBObject(L3, true);


                Line L4 = new Line(A2.Center, temP5);


                // Same construction as L3, but the radius points toward A2's centre, so L2 is the
                // tangent on the other side of the tip.
                Point3d temP1 = DropHelper.GetIntersectionPoint(L4, c1);
                L4.StartPoint = temP1;
                Vector3d vector5 = temP1.GetVectorTo(temP5).RotateBy(Math.PI / 2, L5.Normal);
                Point3d temP8 = temP1.TransformBy(Matrix3d.Displacement(vector5));
                L2 = new Line(temP1, temP8);
                Record.AppendEntity(L2);
                ta.AddNewlyCreatedDBObject(L2, true);


                Point3d temP9 = DropHelper.GetIntersectionPointExtended(L2, MRoadOffset, PointInTheRegion);
                L2.EndPoint = temP9;

                // The base of the triangle, running along MRoadOffset between the two extended
                // sides.
                L6 = new Line(temP7, temP9);
                Record.AppendEntity(L6);
                ta.AddNewlyCreatedDBObject(L6, true);

                A3 = DropHelper.CreateFilletOFTwoLines(ta, Record, L2, L6, 0.5, temP5);
                // Reversing swaps L6's start and end between the two fillet calls, so these three
                // lines must stay in this order.
                L6.ReverseCurve();
                A4 = DropHelper.CreateFilletOFTwoLines(ta, Record, L3, L6, 0.5, temP5);

                // The 0.5-radius tip arc around temP5 joins the start points of L2 and L3, and
                // c3's centre is passed as the reference point.
                A1_Offset = CivilHelper.CreateArc(ta, Record, L2.StartPoint, L3.StartPoint, temP5, 0.5, c3.Center);


                List<Curve> points = new List<Curve> { A1_Offset, A4, A3, L2, L3, L6 };
                returnid = CivilHelper.CreateFeatureLine(ta, Record, points, L1.Normal, _Settings.layerID, (ObjectId)_Settings.SurfaceID, OldTriangleID, IsAddNew);

                // Removes every helper entity, including the boundary curves whose shape now lives
                // in the feature line. L5 and L4 were never appended to the database.
                CivilHelper.EraseEntites(new List<Entity> { c1, c2, c3, Aot, Saot, A2, A1_Offset, A3, A4, L2, L3, L6 });

                return returnid;
            }
            catch
            {

                // Catches every exception, cleans up and returns the null id.
                CivilHelper.EraseEntites(new List<Entity> { c1, c2, c3, Aot, Saot, A2, A1_Offset, A3, A4, L2, L3, L6 });
                return returnid;
            }



        }



        /// <summary>
        /// Creates a triangle with 3 sides based on the given parameters.
        /// </summary>
        /// <param name="_Settings">The IntersectionSetting.</param>
        /// <param name="MRoadOffset">The MRoadOffset.</param>
        /// <param name="intersection">The intersection.</param>
        /// <param name="length">The length from the edge of the main road to the end of the triangle.</param>
        /// <param name="A1">A1 arc Object.</param>
        /// <param name="L1">L1 Line Object.</param>
        /// <param name="PointInTheRegion">PointInTheRegion.</param>
        /// <param name="ta">the database Transaction object.</param>
        /// <param name="Record">Database record object.</param>
        /// <param name="IsAddNew">Check if its new or of existing.</param>
        /// <param name="OldTriangleID">Existing FeatureLine Id.</param>
        /// <returns>returns a new ObjectId</returns>
        public static ObjectId CreateTriangleWithLength(IntersectionSettings _Settings, Alignment MRoadOffset, Intersection intersection,double length, Arc A1, Line L1, Point3d PointInTheRegion, Transaction ta, BlockTableRecord Record,bool IsAddNew, ObjectId OldTriangleID)
        {
            ObjectId returnid = new ObjectId();
            _ = (Alignment)ta.GetObject(_Settings.MainAlignment, OpenMode.ForRead);


            Circle c1 = null;
            Circle c2 = null;
            Circle c3 = null;
            Alignment Aot = null;
            Alignment Saot = null;
            Arc A4 = null;
            Arc A3 = null;
            Arc A2 = null;
            Arc A1_Offset = null;

            Line L4 = null;
            Line L3 = null;
            Line L2 = null;

            Line L6 = null;
            Circle c4 = null;
            Circle c5 = null;
            Alignment saot1 = null;
            Line L5 = null;
            Line lineafterintersection = null;

            try
            {
                // The same reflection as in CreateTriangle: the point is pushed to twice its
                // distance from the intersection.
                PointInTheRegion = intersection.Location.TransformBy(Matrix3d.Displacement(intersection.Location.GetVectorTo(PointInTheRegion).MultiplyBy(2)));


                c2 = new Circle(A1.Center, A1.Normal, A1.Radius + 6.5);
                Record.AppendEntity(c2);
                ta.AddNewlyCreatedDBObject(c2, true);


                c3 = new Circle(L1.EndPoint, L1.Normal, 5.5);
                Record.AppendEntity(c3);
                ta.AddNewlyCreatedDBObject(c3, true);


                Aot = DropHelper.CreateOffsetLane(ta, MRoadOffset, PointInTheRegion, 3.25);
               
                // Unlike Saot in CreateTriangle, this lane is offset from MRoadOffset itself by
                // the requested length.
                saot1 = DropHelper.CreateOffsetLane(ta, MRoadOffset, PointInTheRegion, length);

                 // The tip centre lies on the lane at distance length from the road edge and on
                 // c2, 6.5 from A1.
                 Point3d center = DropHelper.GetIntersectionPoint(saot1, c2, PointInTheRegion);


                c1 = new Circle(center, c2.Normal, 0.5);
                Record.AppendEntity(c1);
                ta.AddNewlyCreatedDBObject(c1, true);

                // A clearance circle 6 around the tip, playing the part of the A2 + 6 circle in
                // CreateTriangle.
                c4 = new Circle(center, c2.Normal, 6);
                Record.AppendEntity(c4);
                ta.AddNewlyCreatedDBObject(c4, true);

                double stationOfAlignment = double.NaN;
                double offsetOfAlignment = double.NaN;

                // Finds the intersection's station on Aot.
                Aot.StationOffset(intersection.Location.X, intersection.Location.Y,ref stationOfAlignment, ref offsetOfAlignment);

                double stationOfNewPointOnMainRoadEdge = double.NaN;
                double offsetOfNewPointOnMainRoadEdge = double.NaN;
                // At that station with offset 0, the two out values receive the X and Y of the
                // point on Aot, despite their station/offset names, and are used as coordinates
                // below.
                Aot.PointLocation(stationOfAlignment, 0, ref stationOfNewPointOnMainRoadEdge, ref offsetOfNewPointOnMainRoadEdge);

                Point3d pointOnMainRoadEdge= new Point3d(stationOfNewPointOnMainRoadEdge, offsetOfNewPointOnMainRoadEdge, 0);



                // A second point 40 along Aot on the region side, giving a line that follows the
                // lane edge past the intersection.
                Point3d pointInMainRoad = DropHelper.GetPointAtDistance(Aot, pointOnMainRoadEdge, 40, PointInTheRegion);


                lineafterintersection = new Line(pointOnMainRoadEdge, pointInMainRoad);
                Record.AppendEntity(lineafterintersection);
                ta.AddNewlyCreatedDBObject(lineafterintersection, true);


                // Returns a circle tangent to that line, to c4 and to c3; its centre sets the
                // direction of the first tip tangent.
                c5 = DropHelper.GetArcTangentToALineAndTwoCircles(ta, Record, lineafterintersection, c4, c3, true);

               
                L5 = new Line(c5.Center, center);
                Record.AppendEntity(L5);
                ta.AddNewlyCreatedDBObject(L5, true);



                // The tangent at the point of c1 on the line toward c5's centre becomes L3 once it
                // is extended to MRoadOffset.
                Point3d temP = DropHelper.GetIntersectionPoint(L5, c1);
                Vector3d vector4 = temP.GetVectorTo(center).RotateBy(Math.PI / 2, L5.Normal);
                Point3d temP6 = temP.TransformBy(Matrix3d.Displacement(vector4));

                L3 = new Line(temP, temP6);
                Record.AppendEntity(L3);
                ta.AddNewlyCreatedDBObject(L3, true);

                Point3d temP7 = DropHelper.GetIntersectionPointExtended(L3, MRoadOffset, PointInTheRegion);
                L3.EndPoint = temP7;


                L4 = new Line(c2.Center, center);
                Record.AppendEntity(L4);
                ta.AddNewlyCreatedDBObject(L4, true);



                // The second tangent uses the radius toward A1's centre and is extended to
                // MRoadOffset in the same way.
                Point3d temP1 = DropHelper.GetIntersectionPoint(L4, c1);
                L4.StartPoint = temP1;
                Vector3d vector5 = temP1.GetVectorTo(center).RotateBy(Math.PI / 2, L4.Normal);
                Point3d temP8 = temP1.TransformBy(Matrix3d.Displacement(vector5));
                L2 = new Line(temP1, temP8);
                Record.AppendEntity(L2);
                ta.AddNewlyCreatedDBObject(L2, true);


                Point3d temP9 = DropHelper.GetIntersectionPointExtended(L2, MRoadOffset, PointInTheRegion);
                L2.EndPoint = temP9;

                L6 = new Line(temP7, temP9);
                Record.AppendEntity(L6);
                ta.AddNewlyCreatedDBObject(L6, true);


                A3 = DropHelper.CreateFilletOFTwoLines(ta, Record, L2, L6, 0.5, center);
                // As in CreateTriangle, the reversal between the fillets changes L6's direction
                // for the second call.
                L6.ReverseCurve();
                A4 = DropHelper.CreateFilletOFTwoLines(ta, Record, L3, L6, 0.5, center);

                A1_Offset = CivilHelper.CreateArc(ta, Record, L2.StartPoint, L3.StartPoint, center, 0.5, c3.Center);


                List<Curve> Polystring = new List<Curve> { A1_Offset, A4, A3, L2, L3, L6 };
                returnid = CivilHelper.CreateFeatureLine(ta, Record, Polystring, L1.Normal, _Settings.layerID, (ObjectId)_Settings.SurfaceID, OldTriangleID,IsAddNew);

                // The erase list holds every helper entity of this method; entries never assigned
                // here stay null.
                CivilHelper.EraseEntites(new List<Entity> { c1, c2, c3, Aot, Saot, saot1, A2, A1_Offset, A3, A4, L2, L3, L6,L5,L4,c4,c5,lineafterintersection });

                return returnid;
            }
            catch
            {
                // Catches every exception, erases the helper entities and returns the null id.
                CivilHelper.EraseEntites(new List<Entity> { c1, c2, c3, Aot, Saot, saot1, A2, A1_Offset, A3, A4, L2, L3, L6, L5, L4, c4, c5, lineafterintersection });
                return returnid;
            }



        }
    }
}
