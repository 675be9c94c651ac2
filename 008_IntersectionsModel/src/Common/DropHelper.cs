/*
 * Static geometry and Civil 3D helpers for building intersection drops. Intersection queries wrap
 * Entity.IntersectWith and return the origin or an empty collection rather than throwing. Fillet
 * and tangent builders get their points from those queries, then move the ends of the curves
 * passed in and append one new arc or line through the caller's transaction and block table
 * record. Alignment helpers convert points to station and offset and back. Offset and rotated
 * alignments are built as two database-resident candidates, and only the one chosen by distance to
 * a reference point is kept; the other is erased. A circle-inversion construction finds a circle
 * touching a line and two circles, and a cleanup routine erases feature lines marked as drops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Intersections.Model.ExtendedData;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;

namespace Intersections.Model.Common
{
    /// <summary>
    /// Has only static methods and no fields, so no state carries over between calls; each method
    /// works on the entities it is given or on the working database.
    /// </summary>
    public class DropHelper
    {
        #region Geometry Helpers



        /// <summary>
        /// Gets the Intersection Point between 2 entities
        /// </summary>
        public static Point3d GetIntersectionPoint(Entity E1, Entity E2)
        {
            // Uses the bounded test (Intersect.OnBothOperands), so it finds only points that lie
            // on both entities as drawn. A result at the origin means one of three things: no
            // intersection, a failed call, or a real intersection at the origin.
            try
            {
                Point3dCollection PC = new Point3dCollection();
                // Passing zero for both IntPtr arguments means no graphics-system markers narrow
                // the test to a sub-entity.
                E1.IntersectWith(E2, Intersect.OnBothOperands, PC, (IntPtr)0, (IntPtr)0);
                if (PC.Count > 0)
                {
                    // When there are several hits, only the first one in the order IntersectWith
                    // returned them is used; the code does not choose among them.
                    return PC[0];
                }
                else
                {
                    return Point3d.Origin;
                }
            }
            catch (Exception)
            {
                return Point3d.Origin;
            }
        }

        /// <summary>
        /// Gets the Intersection Point between 2 entities
        /// </summary>
        public static Point3d GetIntersectionPointExtended(Entity E1, Entity E2)
        {
            // Same as the bounded version, but Intersect.ExtendBoth treats both entities as
            // extended. For example, segments (0,0)-(1,0) and (2,-1)-(2,1) do not meet as drawn,
            // but they give (2,0) here.
            try
            {
                Point3dCollection PC = new Point3dCollection();
                E1.IntersectWith(E2, Intersect.ExtendBoth, PC, (IntPtr)0, (IntPtr)0);
                if (PC.Count > 0)
                {
                    return PC[0];
                }
                else
                {
                    return Point3d.Origin;
                }
            }
            catch (Exception)
            {
                return Point3d.Origin;
            }
        }
        /// <summary>
        /// Gets the Intersection Points between 2 entities
        /// </summary>
        public static Point3dCollection GetIntersectionPointsExtended(Entity E1, Entity E2)
        {
            // The collection is created before the try block so that IntersectWith can fill it; on
            // success the caller gets that same filled instance.
            Point3dCollection PC = new Point3dCollection();
            try
            {

                E1.IntersectWith(E2, Intersect.ExtendBoth, PC, (IntPtr)0, (IntPtr)0);
                if (PC.Count > 0)
                {
                    return PC;
                }
                else
                {
                    // Both the no-hit path and the failure path return a new, empty collection, so
                    // callers must check Count before they index it.
                    return new Point3dCollection();
                }
            }
            catch (Exception)
            {
                return new Point3dCollection();
            }
        }

        /// <summary>
        /// Gets the Intersection Point between 2 entities
        /// </summary>
        public static Point3d GetIntersectionPoint(Entity E1, Entity E2, Point3d PointToCompare, bool IsCloseTo = true)
        {
            // Picks one of the bounded intersection points by its distance to PointToCompare: the
            // nearest when IsCloseTo is true, the farthest otherwise. If there are no hits, Min or
            // Max throws on the empty list; the catch turns that into the origin.
            try
            {
                double Distance = 0;
                Point3dCollection PC = new Point3dCollection();
                E1.IntersectWith(E2, Intersect.OnBothOperands, PC, (IntPtr)0, (IntPtr)0);
                // The points are copied into a List so that LINQ Select/Min/Max can run on them,
                // because Point3dCollection is not a generic sequence.
                List<Point3d> L = new List<Point3d>();
                foreach (Point3d item in PC)
                {
                    L.Add(item);
                }
                if (IsCloseTo == true)
                {
                    // Example: hits at distances 3 and 5 from PointToCompare give Distance 3 when
                    // IsCloseTo is true and 5 when it is false; the point with that distance is
                    // returned.
                    Distance = L.Select(i => i.DistanceTo(new Point3d(PointToCompare.X, PointToCompare.Y, PointToCompare.Z))).Min();
                }
                else if (IsCloseTo != true)
                {
                    Distance = L.Select(i => i.DistanceTo(new Point3d(PointToCompare.X, PointToCompare.Y, PointToCompare.Z))).Max();
                }

                // The match compares against PointToCompare with its real Z, the same point
                // Distance was measured from. The test is exact floating-point equality, so it
                // relies on both DistanceTo calls giving the same double. When nothing matches, FirstOrDefault gives
                // default(Point3d), which is the origin.
                return L.Where(i => i.DistanceTo(new Point3d(PointToCompare.X, PointToCompare.Y, PointToCompare.Z)) == Distance).FirstOrDefault();
            }
            catch (Exception)
            {
                return Point3d.Origin;
            }
        }

        /// <summary>
        /// Gets the Intersection Point between 2 entities
        /// </summary>
        public static Point3d GetIntersectionPointExtended(Entity E1, Entity E2, Point3d PointToCompare, bool IsCloseTo = true)
        {
            // Extended counterpart of the selecting overload. Extending both entities is needed
            // when, for example, one entity is a short line that must reach a circle.
            try
            {
                double Distance = 0;
                Point3dCollection PC = new Point3dCollection();
                // ExtendBoth also extends a line into its infinite form, so a line meeting a
                // circle usually gives two points here, and the Min/Max choice decides between
                // them.
                E1.IntersectWith(E2, Intersect.ExtendBoth, PC, (IntPtr)0, (IntPtr)0);
                List<Point3d> L = new List<Point3d>();
                foreach (Point3d item in PC)
                {
                    L.Add(item);
                }
                if (IsCloseTo == true)
                {
                    Distance = L.Select(i => i.DistanceTo(new Point3d(PointToCompare.X, PointToCompare.Y, PointToCompare.Z))).Min();
                }
                else if (IsCloseTo != true)
                {
                    Distance = L.Select(i => i.DistanceTo(new Point3d(PointToCompare.X, PointToCompare.Y, PointToCompare.Z))).Max();
                }

                // The same match and exact-equality rule as the bounded overload apply here.
                return L.Where(i => i.DistanceTo(new Point3d(PointToCompare.X, PointToCompare.Y, PointToCompare.Z)) == Distance).FirstOrDefault();
            }
            catch (Exception)
            {
                return Point3d.Origin;
            }
        }

        /// <summary>
        /// Creates a filled Line 
        /// </summary>
        public static Arc CreateFilletOFTwoLines(Transaction ta, BlockTableRecord Brecord, Line L1, Line L2, double FilletRadius, Point3d ClosetPoint)
        {
            // Builds a fillet of radius FilletRadius between two lines. Each line is offset by the
            // radius to the side nearer ClosetPoint; the crossing of the two offsets is the fillet
            // center. L1 and L2 then get new end points where the fillet circle meets them, so
            // they are changed in place and must be writable. The new arc is appended to Brecord.
            Line Fillet = new Line();
            // The side an offset goes to depends on the line's direction, so both signs are built
            // and the choice is made by measuring from each offset's start point to ClosetPoint.
            var voffset1_1 = (Line)L1.GetOffsetCurves(-FilletRadius)[0];
            var voffset1_2 = (Line)L1.GetOffsetCurves(FilletRadius)[0];
            var distof1_1 = voffset1_1.StartPoint.DistanceTo(ClosetPoint);
            var distof1_2 = voffset1_2.StartPoint.DistanceTo(ClosetPoint);
            if (distof1_1 < distof1_2)
            {
                Fillet = voffset1_1;
            }
            else
            {
                Fillet = voffset1_2;
            }
            var voffset2 = new Line();
            var voffset2_1 = (Line)L2.GetOffsetCurves(-FilletRadius)[0];
            var voffset2_2 = (Line)L2.GetOffsetCurves(FilletRadius)[0];
            var distof2_1 = voffset2_1.StartPoint.DistanceTo(ClosetPoint);
            var distof2_2 = voffset2_2.StartPoint.DistanceTo(ClosetPoint);
            if (distof2_1 < distof2_2)
            {
                voffset2 = voffset2_1;
            }
            else
            {
                voffset2 = voffset2_2;
            }
            // Uses the bounded intersection, so the two chosen offset lines must actually overlap
            // as drawn; otherwise the center falls back to the origin.
            var interssectionpoint = GetIntersectionPoint(Fillet, voffset2);
            Circle cir = new Circle();
            cir.Center = interssectionpoint;
            cir.Radius = FilletRadius;
            // The circle touches each line at the foot of the perpendicular from the center. The
            // first point that IntersectWith reports becomes the new end point of L1 or L2; their
            // start points are left unchanged.
            L1.EndPoint = GetIntersectionPoint(cir, L1);
            L2.EndPoint = GetIntersectionPoint(cir, L2);
            // Angles are taken in the XY plane from the center to the two new end points, and they
            // become the start and end angles of the fillet arc.
            var L1pAngle = new Point2d(interssectionpoint.X, interssectionpoint.Y).GetVectorTo(new Point2d(L1.EndPoint.X, L1.EndPoint.Y)).Angle;
            var L2pAngle = new Point2d(interssectionpoint.X, interssectionpoint.Y).GetVectorTo(new Point2d(L2.EndPoint.X, L2.EndPoint.Y)).Angle;
            // The two arcs run counterclockwise between the same angles in opposite order, so
            // together they cover the whole circle. With angles 0 and π/2, arc runs from π/2 to 0
            // (spanning 3π/2) and arc2 runs from 0 to π/2 (spanning π/2).
            var arc = new Arc(interssectionpoint, FilletRadius, L2pAngle, L1pAngle);
            var arc2 = new Arc(interssectionpoint, FilletRadius, L1pAngle, L2pAngle);
            var disttoclosetpoint1 = arc.GetPointAtDist(arc.Length / 2).DistanceTo(ClosetPoint);
            var disttoclosetpoint2 = arc2.GetPointAtDist(arc2.Length / 2).DistanceTo(ClosetPoint);
            Arc arc0 = new Arc();
            // The arc whose midpoint lies farther from ClosetPoint is kept. When the two distances
            // are equal, arc2 is kept.
            if (disttoclosetpoint1 > disttoclosetpoint2)
            {
                arc0 = arc;
            }
            else
            {
                arc0 = arc2;
            }
            // Only the chosen arc is added to the database. The offset lines, the circle and the
            // other arc are never added to it.
            Brecord.AppendEntity(arc0);
            ta.AddNewlyCreatedDBObject(arc0, true);
            return arc0;
        }
        /// <summary>
        /// Creates a filled Line 
        /// </summary>
        public static Arc CreateFilletOFTwoLinesExtended(Transaction ta, BlockTableRecord Brecord, Line L1, Line L2, double FilletRadius, Point3d ClosetPoint)
        {
            // Same steps as CreateFilletOFTwoLines, but every intersection uses ExtendBoth. This
            // lets the center be found even when the offset lines do not overlap as drawn, and
            // lets the trim points lie beyond the original line ends.
            Line Fillet = new Line();
            var voffset1_1 = (Line)L1.GetOffsetCurves(-FilletRadius)[0];
            var voffset1_2 = (Line)L1.GetOffsetCurves(FilletRadius)[0];
            var distof1_1 = voffset1_1.StartPoint.DistanceTo(ClosetPoint);
            var distof1_2 = voffset1_2.StartPoint.DistanceTo(ClosetPoint);
            if (distof1_1 < distof1_2)
            {
                Fillet = voffset1_1;
            }
            else
            {
                Fillet = voffset1_2;
            }
            var voffset2 = new Line();
            var voffset2_1 = (Line)L2.GetOffsetCurves(-FilletRadius)[0];
            var voffset2_2 = (Line)L2.GetOffsetCurves(FilletRadius)[0];
            var distof2_1 = voffset2_1.StartPoint.DistanceTo(ClosetPoint);
            var distof2_2 = voffset2_2.StartPoint.DistanceTo(ClosetPoint);
            if (distof2_1 < distof2_2)
            {
                voffset2 = voffset2_1;
            }
            else
            {
                voffset2 = voffset2_2;
            }
            var interssectionpoint = GetIntersectionPointExtended(Fillet, voffset2);
            Circle cir = new Circle();
            cir.Center = interssectionpoint;
            cir.Radius = FilletRadius;
            // With extension, the circle meets the infinite line of L1 where it touches it, so the
            // new end point can lie past the old end of L1.
            L1.EndPoint = GetIntersectionPointExtended(cir, L1);
            L2.EndPoint = GetIntersectionPointExtended(cir, L2);
            var L1pAngle = new Point2d(interssectionpoint.X, interssectionpoint.Y).GetVectorTo(new Point2d(L1.EndPoint.X, L1.EndPoint.Y)).Angle;
            var L2pAngle = new Point2d(interssectionpoint.X, interssectionpoint.Y).GetVectorTo(new Point2d(L2.EndPoint.X, L2.EndPoint.Y)).Angle;
            var arc = new Arc(interssectionpoint, FilletRadius, L2pAngle, L1pAngle);
            var arc2 = new Arc(interssectionpoint, FilletRadius, L1pAngle, L2pAngle);
            var disttoclosetpoint1 = arc.GetPointAtDist(arc.Length / 2).DistanceTo(ClosetPoint);
            var disttoclosetpoint2 = arc2.GetPointAtDist(arc2.Length / 2).DistanceTo(ClosetPoint);
            Arc arc0 = new Arc();
            if (disttoclosetpoint1 > disttoclosetpoint2)
            {
                arc0 = arc;
            }
            else
            {
                arc0 = arc2;
            }
            Brecord.AppendEntity(arc0);
            ta.AddNewlyCreatedDBObject(arc0, true);
            return arc0;
        }

        /// <summary>
        /// Creates a filled Line 
        /// </summary>
        public static Arc CreateFilletOfTwoArcs(Transaction ta, BlockTableRecord Brecord, Circle circleA1, Arc A1, Circle circleA2, Arc A2, double FilletRadius, Point3d ClosestPoint)
        {
            // Fillets two arcs with an arc of radius FilletRadius. The fillet center lies on
            // circles concentric with A1 and A2 whose radii are reduced by FilletRadius, so
            // FilletRadius must be smaller than both arc radii. The fillet circle then touches
            // each of those circles from the inside.
            Circle offset1 = new Circle(A1.Center, A1.Normal, A1.Radius - FilletRadius);
            Circle offset2 = new Circle(A2.Center, A2.Normal, A2.Radius - FilletRadius);
            // The two reduced circles usually cross twice; IsCloseTo false keeps the crossing
            // farther from ClosestPoint as the fillet center. If there is no crossing, the center
            // is the origin.
            var ofc2 = GetIntersectionPoint(offset1, offset2, ClosestPoint, false);
            Circle offsetnew = new Circle(ofc2, offset1.Normal, FilletRadius);
            // The tangent points are found on the full circles circleA1 and circleA2 with the
            // bounded test, so those circles should match the arcs being trimmed.
            var interectionpointe = GetIntersectionPoint(circleA1, offsetnew);
            var interectionpoint2 = GetIntersectionPoint(circleA2, offsetnew);
            var arc1point1dist = A1.StartPoint.DistanceTo(ClosestPoint);
            var arc1pointdist2 = A1.EndPoint.DistanceTo(ClosestPoint);
            // The end of A1 that lies nearer ClosestPoint stays where it is, and the other end
            // moves to the tangent point. If the start is farther away, StartAngle changes;
            // otherwise EndAngle changes. A2 is handled the same way below.
            if (arc1point1dist > arc1pointdist2)
            {
                var arc1Point1Angle2 = new Point2d(A1.Center.X, A1.Center.Y).GetVectorTo(new Point2d(interectionpointe.X, interectionpointe.Y)).Angle;
                A1.StartAngle = arc1Point1Angle2;
            }
            else
            {
                var arc1Point1Angle = new Point2d(A1.Center.X, A1.Center.Y).GetVectorTo(new Point2d(interectionpointe.X, interectionpointe.Y)).Angle;
                A1.EndAngle = arc1Point1Angle;
            }
            var arc2point1dist = A2.StartPoint.DistanceTo(ClosestPoint);
            var arc2pointdist2 = A2.EndPoint.DistanceTo(ClosestPoint);
            if (arc2point1dist > arc2pointdist2)
            {
                var arc2Point2Angle1 = new Point2d(A2.Center.X, A2.Center.Y).GetVectorTo(new Point2d(interectionpoint2.X, interectionpoint2.Y)).Angle;
                A2.StartAngle = arc2Point2Angle1;
            }
            else
            {
                var arc2Point2Angle2 = new Point2d(A2.Center.X, A2.Center.Y).GetVectorTo(new Point2d(interectionpoint2.X, interectionpoint2.Y)).Angle;
                A2.EndAngle = arc2Point2Angle2;
            }
            // Angles from the fillet center to the two tangent points define two complementary
            // candidate arcs, as in the line fillet.
            var arc1Point2Angle = new Point2d(ofc2.X, ofc2.Y).GetVectorTo(new Point2d(interectionpointe.X, interectionpointe.Y)).Angle;
            var arc2Point1Angle = new Point2d(ofc2.X, ofc2.Y).GetVectorTo(new Point2d(interectionpoint2.X, interectionpoint2.Y)).Angle;
            var arcc1 = new Arc(ofc2, FilletRadius, arc2Point1Angle, arc1Point2Angle);
            var arcc2 = new Arc(ofc2, FilletRadius, arc1Point2Angle, arc2Point1Angle);
            var disttoclosetpoint1 = arcc1.GetPointAtDist(arcc1.Length / 2).DistanceTo(ClosestPoint);
            var disttoclosetpoint2 = arcc2.GetPointAtDist(arcc2.Length / 2).DistanceTo(ClosestPoint);
            Arc arc0 = new Arc();
            // The candidate whose midpoint is farther from ClosestPoint is kept; on a tie it is
            // arcc2. Only that arc is appended and added to the transaction.
            if (disttoclosetpoint1 > disttoclosetpoint2)
            {
                arc0 = arcc1;
            }
            else
            {
                arc0 = arcc2;
            }
            Brecord.AppendEntity(arc0);
            ta.AddNewlyCreatedDBObject(arc0, true);
            return arc0;
        }
        /// <summary>
        /// Get The Line Tangent To A Circle From A Point
        /// </summary>
        public static Line TangentsToCircle(Transaction ta, BlockTableRecord Brecord, Circle c, Point3d OutSidePoint, Arc A, Point3d ClosestPoint)
        {
            // Finds the tangency points with a circle drawn on the segment from OutSidePoint to
            // c's center as its diameter. Any point on that circle sees the segment at a right
            // angle, which is the tangent condition. Example: c at (0,0) with radius 3 and
            // OutSidePoint (5,0) give a helper circle centred at (2.5,0) with radius 2.5, and
            // tangency points (1.8, ±2.4).
            Vector3d centersVector = OutSidePoint.GetVectorTo(c.Center) / 2.0;
            double sqrtOfRadiusRight = centersVector.Length;
            CircularArc3d arc11 = new CircularArc3d(c.Center, c.Normal, c.Radius);
            CircularArc3d arc22 = new CircularArc3d(OutSidePoint + centersVector, c.Normal, sqrtOfRadiusRight);
            var tangetLines = arc11.IntersectWith(arc22);
            // Reads two points from the result, so OutSidePoint must lie outside c; for a point on
            // or inside the circle, fewer than two points come back.
            var distonpt1 = tangetLines[0].DistanceTo(ClosestPoint);
            var distonpt2 = tangetLines[1].DistanceTo(ClosestPoint);
            // The tangency point nearest ClosestPoint is chosen by exact equality with the minimum
            // distance, the same pattern as GetIntersectionPoint.
            var MinDistace = tangetLines.Select(i => i.DistanceTo(new Point3d(ClosestPoint.X, ClosestPoint.Y, ClosestPoint.Z))).Min();
            Point3d tangetpoint = tangetLines.Where(i => i.DistanceTo(new Point3d(ClosestPoint.X, ClosestPoint.Y, ClosestPoint.Z)) == MinDistace).FirstOrDefault();
            var distonpoint1 = tangetpoint.DistanceTo(A.StartPoint);
            var distonpoint2 = tangetpoint.DistanceTo(A.EndPoint);
            // The end of A nearer the tangency point moves onto it: EndAngle changes when the
            // start is farther away, otherwise StartAngle changes. This keeps A joined to the new
            // tangent line.
            if (distonpoint1 > distonpoint2)
            {
                var arc1Point2Angle = new Point2d(A.Center.X, A.Center.Y).GetVectorTo(new Point2d(tangetpoint.X, tangetpoint.Y)).Angle;
                A.EndAngle = arc1Point2Angle;
            }
            else
            {
                var arcc1Angle = new Point2d(A.Center.X, A.Center.Y).GetVectorTo(new Point2d(tangetpoint.X, tangetpoint.Y)).Angle;
                A.StartAngle = arcc1Angle;
            }
            // The tangent line runs from the tangency point to OutSidePoint and is the only entity
            // this method adds to the database.
            Line line = new Line(tangetpoint, OutSidePoint);
            Brecord.AppendEntity(line);
            ta.AddNewlyCreatedDBObject(line, true);
            return line;
        }

        /// <summary>
        /// Get A point on The Alignment at a distance from a point
        /// </summary>
        public static Point3d GetPointAtDistance(Alignment Alignment, Point3d BasePoint, double distance, Point3d ClosestTo)
        {

            // Returns the point on the alignment centerline that is `distance` along the stations
            // from BasePoint's projection, on the side nearer ClosestTo. Example: BasePoint at
            // station 100 and distance 20 give candidates at stations 120 and 80.
            double basePointStation = double.NaN, basePointOffset = double.NaN;
            Alignment.StationOffset(BasePoint.X, BasePoint.Y, ref basePointStation, ref basePointOffset);
            double pointStationPositiveX = double.NaN; double pointStationPositiveY = double.NaN;
            // If PointLocation fails, for example at a station outside the alignment, the
            // exception is swallowed and the coordinates stay NaN. The NaN checks below read that
            // as "candidate missing".
            try
            {
                Alignment.PointLocation(basePointStation + distance, 0, ref pointStationPositiveX, ref pointStationPositiveY);
            }
            catch { }
            Point3d Pos = new Point3d(pointStationPositiveX, pointStationPositiveY, 0);
            double pointStationNegativeX = double.NaN; double pointStationNegativeY = double.NaN;
            try
            {
                Alignment.PointLocation(basePointStation - distance, 0, ref pointStationNegativeX, ref pointStationNegativeY);
            }
            catch { }
            Point3d Neg = new Point3d(pointStationNegativeX, pointStationNegativeY, 0);
            // If the forward candidate is missing, the backward one is returned without a check,
            // so when both are missing the result has NaN coordinates.
            if (double.IsNaN(pointStationPositiveX) || double.IsNaN(pointStationPositiveY))
            {
                return Neg;
            }
            if (double.IsNaN(pointStationNegativeX) || double.IsNaN(pointStationNegativeY))
            {
                return Pos;
            }
            // When both candidates exist, the one nearer ClosestTo wins; on a tie it is Neg.
            if (Pos.DistanceTo(ClosestTo) < Neg.DistanceTo(ClosestTo))
            {
                return Pos;
            }
            else
            {
                return Neg;
            }
        }
        /// <summary>
        /// Get A point on The Alignment at a distance from a point
        /// </summary>
        public static Point3d GetPointAtDistanceFAR(Alignment Alignment, Point3d BasePoint, double distance, Point3d FarTo)
        {
            // Same as GetPointAtDistance, including the NaN handling, but keeps the candidate
            // farther from FarTo.
            double basePointStation = double.NaN, basePointOffset = double.NaN;
            Alignment.StationOffset(BasePoint.X, BasePoint.Y, ref basePointStation, ref basePointOffset);
            double pointStationPositiveX = double.NaN; double pointStationPositiveY = double.NaN;
            try
            {
                Alignment.PointLocation(basePointStation + distance, 0, ref pointStationPositiveX, ref pointStationPositiveY);
            }
            catch { }
            Point3d Pos = new Point3d(pointStationPositiveX, pointStationPositiveY, 0);
            double pointStationNegativeX = double.NaN; double pointStationNegativeY = double.NaN;
            try
            {
                Alignment.PointLocation(basePointStation - distance, 0, ref pointStationNegativeX, ref pointStationNegativeY);
            }
            catch { }
            Point3d Neg = new Point3d(pointStationNegativeX, pointStationNegativeY, 0);
            if (double.IsNaN(pointStationPositiveX) || double.IsNaN(pointStationPositiveY))
            {
                return Neg;
            }
            if (double.IsNaN(pointStationNegativeX) || double.IsNaN(pointStationNegativeY))
            {
                return Pos;
            }
            // Pos wins only if it is strictly farther from FarTo; on a tie it is Neg.
            if (Pos.DistanceTo(FarTo) > Neg.DistanceTo(FarTo))
            {
                return Pos;
            }
            else
            {
                return Neg;
            }
        }

        /// <summary>
        /// Get A Point At Specific Distance On An Alignment And Then Return The Point At(Alignment Width) From the ClosestTo Point
        /// </summary>
        public static Point3d GetPointAtDistanceWithOffset(Transaction ta, Alignment AlignmentFrom, Alignment AlignmentTo, double distance, Point3d ClosestTo)
        {
            // Makes a temporary offset of AlignmentFrom on the side nearer ClosestTo (IsFarFrom
            // false), then intersects it with AlignmentTo, keeping the hit nearest ClosestTo. The
            // offset is erased afterwards. If nothing is hit, the result is the origin.
            var offset = CreateOffsetLane(ta, AlignmentFrom, ClosestTo, distance, false);
            var intersetionpoint = GetIntersectionPoint(offset, AlignmentTo, ClosestTo);
            offset.Erase();
            return intersetionpoint;
        }
        /// <summary>
        /// Reflects the curb return's midpoint away from the intersection location: p = MidPoint +
        /// (MidPoint − Location). Example: a location at (0,0) and a midpoint at (3,4) give (6,8).
        /// The curb return must be an Alignment, or the cast throws.
        /// </summary>
        public static Point3d GetPointIntheRegion(Transaction ta, ObjectId CurbReturnAlignmentId, Intersection intersection)
        {
            var arc = (Alignment)ta.GetObject(CurbReturnAlignmentId, OpenMode.ForRead);
            var MidPoint = arc.GetPointAtDist((arc.Length / 2));
            var Vector = intersection.Location.GetVectorTo(MidPoint);
            var p = MidPoint.Add(Vector);
            return p;

        }
        /// <summary>
        /// Gets the point on the road from the point inside the intersection
        /// </summary>
        public static Point3d GetClosestPointTo(Alignment align, Point3d PointInTheRegion)
        {
            // Projects a point onto the alignment. StationOffset finds the station, and
            // PointLocation at offset 0 returns the centerline point there, with Z set to 0.
            double sta = double.NaN;
            double off = double.NaN;
            align.StationOffset(PointInTheRegion.X, PointInTheRegion.Y, ref sta, ref off);
            double x1 = double.NaN;
            double x2 = double.NaN;
            align.PointLocation(sta, 0, ref x1, ref x2);
            return new Point3d(x1, x2, 0);
        }
        /// <summary>
        /// Gets the Left or Right offset alignment that the Curb Return aligment started from
        /// </summary>
        public static ObjectId GetMainOffsetAlignmet(Alignment Left, Alignment Right, Point3d PointInTheRegion)
        {
            // The alignment whose projected point lies nearer PointInTheRegion is returned. On a
            // tie it is Right.
            var RightPoint = GetClosestPointTo(Left, PointInTheRegion);
            var LeftPoint = GetClosestPointTo(Right, PointInTheRegion);
            if (RightPoint.DistanceTo(PointInTheRegion) < LeftPoint.DistanceTo(PointInTheRegion))
            {
                return Left.ObjectId;
            }
            else
            {
                return Right.ObjectId;
            }
        }
        /// <summary>
        /// Creates an offset alignment from the AlignmentTo Offset by distance   Offset=>+ to =>- and Offset<=>- to =>+ 
        /// </summary>
        public static Alignment CreateOffsetLane(Transaction ta, Alignment AlignmentToOffset, Point3d PointToCompare, double Offset, bool IsFarFrom = true)
        {
            // A zero offset skips CreateOffsetAlignment and appends a clone of the source
            // alignment to the working database's model space. The clone becomes database-resident
            // through AppendEntity and the transaction.
            if (Offset == 0)
            {
                var Database = HostApplicationServices.WorkingDatabase;
                BlockTable acBlkTbl;
                acBlkTbl = ta.GetObject(Database.BlockTableId,
                                            OpenMode.ForRead) as BlockTable;
                BlockTableRecord acBlkTblRec;
                acBlkTblRec = ta.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                                OpenMode.ForWrite) as BlockTableRecord;
                Alignment.GetNextUniqueName(AlignmentToOffset.Name + "_offset_-1");
                var OffsetedAlignment = (Alignment)AlignmentToOffset.Clone();
                acBlkTblRec.AppendEntity(OffsetedAlignment);
                ta.AddNewlyCreatedDBObject(OffsetedAlignment, true);
                return OffsetedAlignment;
            }
            // For a nonzero offset, two database-resident candidates are built: one at −Offset
            // over the whole alignment, and one at +Offset limited to the source's starting and
            // ending stations. PointToCompare is projected onto each.
            var OffsetPlus = Alignment.CreateOffsetAlignment(Alignment.GetNextUniqueName(AlignmentToOffset.Name + "_left_-1"), AlignmentToOffset.Id, -Offset, AlignmentToOffset.StyleId);
            var OffsetAlignment1 = (Alignment)ta.GetObject(OffsetPlus, OpenMode.ForWrite);
            double station1 = double.NaN;
            double offset1 = double.NaN;
            OffsetAlignment1.StationOffset(PointToCompare.X, PointToCompare.Y, ref station1, ref offset1);
            double Xpos = double.NaN;
            double Ypos = double.NaN;
            OffsetAlignment1.PointLocation(station1, 0, ref Xpos, ref Ypos);



            var OffsetMinus = Alignment.CreateOffsetAlignment(Alignment.GetNextUniqueName(AlignmentToOffset.Name + "_left_-2"), AlignmentToOffset.Id, Offset, AlignmentToOffset.StyleId, AlignmentToOffset.StartingStation, AlignmentToOffset.EndingStation);
            var OffsetAlignment2 = (Alignment)ta.GetObject(OffsetMinus, OpenMode.ForWrite);
            double station2 = double.NaN;
            double offset2 = double.NaN;
            OffsetAlignment2.StationOffset(PointToCompare.X, PointToCompare.Y, ref station2, ref offset2);
            double Xposx = double.NaN;
            double Yposy = double.NaN;
            OffsetAlignment2.PointLocation(station2, 0, ref Xposx, ref Yposy);

            var vpp = new Point3d(Xpos, Ypos, 0);
            var vpm = new Point3d(Xposx, Yposy, 0);
            // IsFarFrom true keeps the candidate whose projection is farther from PointToCompare,
            // false keeps the nearer one. The other candidate is erased, so only one offset
            // alignment stays in the drawing. On a tie, the +Offset alignment is kept.
            if (IsFarFrom == true)
            {
                if (vpp.DistanceTo(PointToCompare) > vpm.DistanceTo(PointToCompare))
                {
                    OffsetAlignment2.Erase();
                    return OffsetAlignment1;
                }
                else
                {
                    OffsetAlignment1.Erase();
                    return OffsetAlignment2;
                }
            }
            else
            {
                if (vpp.DistanceTo(PointToCompare) < vpm.DistanceTo(PointToCompare))
                {
                    OffsetAlignment2.Erase();
                    return OffsetAlignment1;
                }
                else
                {
                    OffsetAlignment1.Erase();
                    return OffsetAlignment2;
                }
            }
        }
        /// <summary>
        /// Create an Arc from a center maxAngle,minAngle ClosetPointToMidPoint will determine if you want the biger or smaller arc that connects the 2 angles
        /// </summary>
        public static Arc CreateArc(Point3d CentrePoint, Vector3d Normal, double Radius, double startAngle, double endAngle, Point3d ClosestPointToMidPoint)
        {
            // Two arcs with the same center and radius run between the two angles in opposite
            // order; together they make the full circle. The one whose midpoint lies nearer
            // ClosestPointToMidPoint is returned. Neither arc is added to the database.
            var arcStartMinAngle = new Arc(CentrePoint, Normal, Radius, startAngle, endAngle);
            var arcStartMaxAngle = new Arc(CentrePoint, Normal, Radius, endAngle, startAngle);
            var distance1 = arcStartMinAngle.GetPointAtDist(arcStartMinAngle.Length / 2).DistanceTo(ClosestPointToMidPoint);
            var distance2 = arcStartMaxAngle.GetPointAtDist(arcStartMaxAngle.Length / 2).DistanceTo(ClosestPointToMidPoint);
            if (distance1 < distance2)
            {
                return arcStartMinAngle;
            }
            else
            {
                return arcStartMaxAngle;
            }
        }
        /// <summary>
        /// Creates a rotated alignment
        /// </summary>
        public static Alignment CreateDropAlignment(Transaction ta, BlockTableRecord Brecord, Alignment SRoad, Point3d PointAt10m, Point3d IntersectionLocation, Point3d PointToCompare)
        {
            // Clones SRoad twice and rotates the copies by the same fixed angle in opposite
            // directions about PointAt10m, around the current UCS Z axis. It then keeps the copy
            // whose centerline point next to IntersectionLocation lies farther from
            // PointToCompare. This needs an active document, because the UCS comes from its
            // editor.
            var acDoc = Application.DocumentManager.MdiActiveDocument;
            var RoadNorthClockWise = SRoad.Clone() as Alignment;
            RoadNorthClockWise.Name = Alignment.GetNextUniqueName("Drop_Alignment");
            // Each clone is appended and registered with the transaction before it is rotated or
            // erased, so both copies are database-resident.
            Brecord.AppendEntity(RoadNorthClockWise);
            ta.AddNewlyCreatedDBObject(RoadNorthClockWise, true);
            var UCS = acDoc.Editor.CurrentUserCoordinateSystem;
            var coords = UCS.CoordinateSystem3d;
            RoadNorthClockWise.TransformBy(Matrix3d.Rotation(0.0942478, -coords.Zaxis, PointAt10m));
            var RoadNorthCounterClockWise = SRoad.Clone() as Alignment;
            RoadNorthCounterClockWise.Name = Alignment.GetNextUniqueName("Drop_Alignment");
            Brecord.AppendEntity(RoadNorthCounterClockWise);
            ta.AddNewlyCreatedDBObject(RoadNorthCounterClockWise, true);
            RoadNorthCounterClockWise.TransformBy(Matrix3d.Rotation(0.0942478, coords.Zaxis, PointAt10m));
            double station1 = double.NaN;
            double offset1 = double.NaN;
            // IntersectionLocation is projected onto each rotated copy, and the projection point
            // is compared with PointToCompare.
            RoadNorthClockWise.StationOffset(IntersectionLocation.X, IntersectionLocation.Y, ref station1, ref offset1);
            double Xpos = double.NaN;
            double Ypos = double.NaN;
            RoadNorthClockWise.PointLocation(station1, 0, ref Xpos, ref Ypos);
            var vpp = new Point3d(Xpos, Ypos, 0);

            double station2 = double.NaN;
            double offset2 = double.NaN;
            RoadNorthCounterClockWise.StationOffset(IntersectionLocation.X, IntersectionLocation.Y, ref station2, ref offset2);
            double Xposx = double.NaN;
            double Yposy = double.NaN;
            RoadNorthCounterClockWise.PointLocation(station2, 0, ref Xposx, ref Yposy);
            var vpm = new Point3d(Xposx, Yposy, 0);

            // The copy whose projection is strictly farther from PointToCompare is kept (the
            // clockwise one on a strict win, otherwise the counterclockwise one), and the other is
            // erased.
            if (vpp.DistanceTo(PointToCompare) > vpm.DistanceTo(PointToCompare))
            {
                RoadNorthCounterClockWise.Erase();
                return RoadNorthClockWise;
            }
            else
            {
                RoadNorthClockWise.Erase();
                return RoadNorthCounterClockWise;
            }
        }
        /// <summary>
        /// This was used to Drop and attach auto
        /// </summary>
        public static Point3d FindThePointAtSpecificDistanceFromAlignmentAndOffsetL2(Transaction ta, BlockTableRecord Brecord, Alignment A, Line L1, Line L2, double d, Point3d BasePoint, Point3d PointToCompare)
        {
            // Moves the ends of L1 and L2 to where parallel copies of them, shifted by d, cross.
            // Then it moves L2's end one more unit sideways from the alignment and returns that
            // point. L1 and L2 are changed in place; nothing new is appended.
            Point3d Point3DAnswer = new Point3d();
            Vector3d vector3D = new Vector3d();
            Vector3d vector3D2 = new Vector3d();
            double station = double.NaN;
            double offsetstaion = double.NaN;
            // Finds BasePoint's station and the two points at offsets +d and −d there. vector3D
            // points to whichever of them is farther from PointToCompare, and vector3D2 points to
            // the other one.
            A.StationOffset(BasePoint.X, BasePoint.Y, ref station, ref offsetstaion);
            double NorthWestpointAtSideDistanceX = double.NaN;
            double NorthWestpointAtSideDistanceY = double.NaN;
            A.PointLocation(station, d, ref NorthWestpointAtSideDistanceX, ref NorthWestpointAtSideDistanceY);
            var NorthWestpointAtSideDistance = new Point3d(NorthWestpointAtSideDistanceX, NorthWestpointAtSideDistanceY, 0);
            double SouthwestpointAtSideDistanceX = double.NaN;
            double SouthwestpointAtSideDistanceY = double.NaN;
            A.PointLocation(station, -d, ref SouthwestpointAtSideDistanceX, ref SouthwestpointAtSideDistanceY);
            var Southwestpoint = new Point3d(SouthwestpointAtSideDistanceX, SouthwestpointAtSideDistanceY, 0);
            double NorthThest = NorthWestpointAtSideDistance.DistanceTo(PointToCompare);
            if (Southwestpoint.DistanceTo(PointToCompare) > NorthThest)
            {
                vector3D = BasePoint.GetVectorTo(Southwestpoint);
                vector3D2 = BasePoint.GetVectorTo(NorthWestpointAtSideDistance);
            }
            else
            {
                vector3D = BasePoint.GetVectorTo(NorthWestpointAtSideDistance);
                vector3D2 = BasePoint.GetVectorTo(Southwestpoint);
            }
            // The shifted copies are new, non-database lines, so moving them leaves L1 and L2
            // unchanged until their end points are set below.
            var Move1 = Matrix3d.Displacement(vector3D);
            Line line = new Line(L1.StartPoint, L1.EndPoint);
            Line line2 = new Line(L2.StartPoint, L2.EndPoint);
            line.TransformBy(Move1);
            var Move2 = Matrix3d.Displacement(vector3D2);
            line2.TransformBy(Move2);
            // The bounded intersection of the shifted copies becomes EndCenter; if they do not
            // cross as drawn, it is the origin.
            var EndCenter = GetIntersectionPoint(line, line2);
            // EndCenter is projected onto each original line along that line's shift vector; the
            // projection becomes the line's new end point.
            L1.EndPoint = (L1.GetClosestPointTo(EndCenter, vector3D, false));
            L2.EndPoint = (L2.GetClosestPointTo(EndCenter, vector3D2, false));
            double station1 = double.NaN;
            double stationOffset = double.NaN;
            A.StationOffset(EndCenter.X, EndCenter.Y, ref station1, ref stationOffset);
            double pointPositiveStationX = double.NaN;
            double pointPositiveStationY = double.NaN;
            A.PointLocation(station1, 0, ref pointPositiveStationX, ref pointPositiveStationY);
            // At EndCenter's station, `core` is the centerline point and Positive and Minus lie
            // one unit to each side. vector3D2 is reused as the unit step toward the side nearer
            // PointToCompare; on a tie it goes to Positive.
            var core = new Point3d(pointPositiveStationX, pointPositiveStationY, 0);
            double pointPositive = double.NaN;
            double pointPositiveYpos = double.NaN;
            A.PointLocation(station1, 1, ref pointPositive, ref pointPositiveYpos);
            var Positive = new Point3d(pointPositive, pointPositiveYpos, 0);
            double pointMinux = double.NaN;
            double pointMinuxYpos = double.NaN;
            A.PointLocation(station1, -1, ref pointMinux, ref pointMinuxYpos);
            var Minus = new Point3d(pointMinux, pointMinuxYpos, 0);
            var PositiveDistance = Positive.DistanceTo(PointToCompare);
            var MinusDistance = Minus.DistanceTo(PointToCompare);
            if (PositiveDistance > MinusDistance)
            {
                vector3D2 = core.GetVectorTo(Minus);
            }
            else
            {
                vector3D2 = core.GetVectorTo(Positive);
            }
            // L2's end point moves by that one-unit step, and the moved point is both stored in L2
            // and returned.
            Point3DAnswer = L2.EndPoint.TransformBy(Matrix3d.Displacement(vector3D2));
            L2.EndPoint = (Point3DAnswer);
            return Point3DAnswer;

        }
        /// <summary>
        /// Returns the inverse of Point in InversionCircle, the point on the same ray from the
        /// center at distance r²/d. Example: radius 3 and Point (5,0) with the center at the origin
        /// give (1.8,0). If the construction fails, the default Point3d, the origin, is returned.
        /// </summary>
        public static Point3d GetInversionPoint(Circle InversionCircle, Point3d Point)
        {
            Point3d InversionPoint = new Point3d();
            // Outside the circle, the inverse is where the chord joining the two tangency points
            // crosses the center-to-point line. In the example, the tangency points (1.8, ±2.4)
            // give the chord x = 1.8.
            if (Point.DistanceTo(InversionCircle.Center) > InversionCircle.Radius)
            {
                try
                {
                    Point3d[] TangetsLines = TangentsToCircle(InversionCircle, Point);
                    if (TangetsLines.Length == 2)
                    {
                        Line InvPoint = new Line(InversionCircle.Center, Point);
                        Line TangetsPoints = new Line(TangetsLines[0], TangetsLines[1]);
                        InversionPoint = GetIntersectionPoint(InvPoint, TangetsPoints);
                    }
                }
                catch
                {

                }
            }
            else
            {
                // Inside the circle, a perpendicular to the center-to-point line through Point
                // meets the circle at Q. The tangent at Q then crosses the center line at the
                // inverse point. Example: radius 3 and Point (1.8,0) give Q = (1.8,2.4); the
                // tangent there meets the x-axis at (5,0).
                var InversionLine = new Line(InversionCircle.Center, Point);
                // The line's first derivative is its direction. Turning it by π/2 and scaling it
                // by the radius gives a segment from Point that the extended intersection can
                // carry to the circle.
                var Normal = ((Curve)InversionLine).GetFirstDerivative(Point);
                Normal = Normal.RotateBy(Math.PI / 2, InversionLine.Normal);
                Normal = Normal.MultiplyBy(InversionCircle.Radius);
                var Pointt = ((Curve)InversionLine).EndPoint.TransformBy(Matrix3d.Displacement(Normal));
                var pointcollcetioninterseciton = GetIntersectionPointsExtended(new Line(InversionLine.EndPoint, Pointt), InversionCircle);
                var NormalVector = InversionCircle.Center.GetVectorTo(pointcollcetioninterseciton[0]);
                NormalVector = NormalVector.RotateBy(Math.PI / 2, InversionLine.Normal);
                // NormalVector is the radius to Q turned by π/2, which is the tangent direction at
                // Q. The tangent line is intersected with the extended center-to-point line.
                InversionPoint = GetIntersectionPointExtended(new Line(pointcollcetioninterseciton[0].TransformBy(Matrix3d.Displacement(NormalVector)), pointcollcetioninterseciton[0]), InversionLine);
            }
            return InversionPoint;
        }
        /// <summary>
        /// Same helper-circle construction as the tangent-line builder above. It returns whatever
        /// CircularArc3d.IntersectWith gives, so callers must check the array before they use it.
        /// </summary>
        public static Point3d[] TangentsToCircle(Circle c, Point3d OutSidePoint)
        {
            Vector3d centersVector = OutSidePoint.GetVectorTo(c.Center) / 2.0;
            double sqrtOfRadiusRight = centersVector.Length;
            CircularArc3d arc11 = new CircularArc3d(c.Center, c.Normal, c.Radius);
            CircularArc3d arc22 = new CircularArc3d(OutSidePoint + centersVector, c.Normal, sqrtOfRadiusRight);
            Point3d[] Lines = arc11.IntersectWith(arc22);
            return Lines;
        }
        /// <summary>
        /// Builds a circle from line LM and circles B and C by circle inversion; IsBiger picks
        /// which candidate center is used. The result is appended to acBlkTblRec. If any step
        /// throws, the exception is swallowed and an empty Circle that was never added to the
        /// database is returned.
        /// </summary>
        public static Circle GetArcTangentToALineAndTwoCircles(Transaction ta, BlockTableRecord acBlkTblRec, Line LM, Circle B, Circle C, bool IsBiger = true)
        {
            Circle circle2 = new Circle();

            try
            {
                // BMCL runs from B's center to its foot on LM, so it meets LM at a right angle. BM
                // is where BMCL crosses B nearest LM, and Midpoint1 is halfway from there to LM.
                Point3d MPointToCompare = LM.GetClosestPointTo(B.Center, true);
                //Line From Big Circle Center To The Closest Point On The Main Line {BMCL}.
                var BMCL = new Line(B.Center, MPointToCompare);
                //Find The Interserction Point Between The Big Circle And The{BMCL} Closes To The Closest Point On The Main Line {BMCL}.
                var BM = GetIntersectionPointExtended(BMCL, B, MPointToCompare, true);
                //{M}
                var Mlength = new Line(GetIntersectionPointExtended(BMCL, B, MPointToCompare, true), MPointToCompare);


                //Find The MidPpoint On The {M}
                var Midpoint1 = Mlength.GetPointAtDist(Mlength.Length / 2);
                //{H} = Distance on {M}
                double H = MPointToCompare.DistanceTo(Midpoint1);

                // M is LM shifted by H to pass through Midpoint1. Example: B centred at (0,10)
                // with radius 4 and LM on the x-axis give BM (0,6), Midpoint1 (0,3), H 3, M the
                // line y = 3, cp radius 7 and Radius 3.
                var M = GetOffsetLine(LM, H, Midpoint1);
                var BBC = B.Center.DistanceTo(Midpoint1);
                Circle cp = new Circle(B.Center, B.Normal, BBC);

                var Radius = cp.Radius - B.Radius;

                // cp2 is C grown by Radius, the gap from Midpoint1 to B. Point11 is the inversion
                // circle, centred at Midpoint1 with the fixed radius 3.
                var Radius2 = Math.Abs(Radius + C.Radius);
                Circle Point11 = new Circle(Midpoint1, cp.Normal, 3);

                // l2 joins the two points where cp crosses Point11. It needs both points, or the
                // indexing throws and the catch returns the empty circle.
                var PointCollection = GetIntersectionPointsExtended(cp, Point11);
                Line l2 = new Line(PointCollection[0], PointCollection[1]);



                Line CtoP1 = new Line(Midpoint1, C.Center);


                Circle cp2 = new Circle(C.Center, C.Normal, Radius2);


                // CtoP1 passes through the inversion center and cp2's center, so its near and far
                // crossings with cp2 invert to the two ends of a diameter of cp2's image.
                // InversionCirlcel is that image.
                var line = GetIntersectionPointExtended(CtoP1, cp2, Midpoint1);
                var line2 = GetIntersectionPointExtended(CtoP1, cp2, Midpoint1, false);


                var I1 = GetInversionPoint(Point11, line2);
                var I2 = GetInversionPoint(Point11, line);
                Line InversionLine = new Line(I1, I2);
                var Invcenter = InversionLine.GetPointAtDist(InversionLine.Length / 2);
                Circle InversionCirlcel = new Circle(Invcenter, C.Normal, InversionLine.Length / 2);


                // MCL and BMCL2 are where BMCL crosses l2 and M. Because BMCL meets M at a right
                // angle, Offset is the line parallel to M through the midpoint of MCL and BMCL2.
                var MCL = GetIntersectionPointExtended(BMCL, l2);//m1
                var BMCL2 = GetIntersectionPointExtended(BMCL, M);//m2
                Line BMCL3 = new Line(MCL, BMCL2);
                var CenterMCLBMCL2 = BMCL3.GetPointAtDist(BMCL3.Length / 2);
                double DistanceMCLBMCL = BMCL2.DistanceTo(CenterMCLBMCL2);



                var Offset = GetOffsetLine(M, DistanceMCLBMCL, CenterMCLBMCL2);


                var lengthofline2 = Midpoint1.DistanceTo(CenterMCLBMCL2);


                // bB holds every center at distance lengthofline2 outside InversionCirlcel. Its
                // crossing with Offset gives PP: the crossing nearest CenterMCLBMCL2 when IsBiger
                // is true, otherwise the one nearest `line2`.
                var radius = InversionCirlcel.Radius + lengthofline2;
                Circle bB = new Circle(Invcenter, C.Normal, radius);
                Point3d PP;
                PP = new Point3d();

                if (IsBiger == true)
                {
                    PP = GetIntersectionPoint(bB, Offset, CenterMCLBMCL2);
                }
                else
                {
                    PP = GetIntersectionPoint(bB, Offset, line2);
                }
                var Radius11 = lengthofline2;
                // D is the circle at PP that touches InversionCirlcel. L1 runs through the
                // inversion center and PP, so D's near and far points on it invert to a diameter
                // of D's image, whose midpoint is Invcenter2.
                Circle D = new Circle(PP, C.Normal, Radius11);

                Line L1 = new Line(Midpoint1, PP);
                L1.Color = Color.FromColorIndex(ColorMethod.ByAci, 160);
                var intersetcionD = GetIntersectionPointExtended(L1, D, Midpoint1, false);
                var intersetcionD2 = GetIntersectionPointExtended(L1, D, Midpoint1, true);


                var I1D = GetInversionPoint(Point11, intersetcionD);
                var I2D = GetInversionPoint(Point11, intersetcionD2);
                Line InversionLine2 = new Line(I1D, I2D);
                var Invcenter2 = InversionLine2.GetPointAtDist(InversionLine2.Length / 2);
                // The radius is the gap between Invcenter2 and circle C measured along the line of
                // centres, so circle2 touches C there when Invcenter2 lies outside C.
                var radius11 = Math.Abs((Invcenter2.DistanceTo(C.Center)) - C.Radius);
                circle2 = new Circle(Invcenter2, B.Normal, radius11);


                acBlkTblRec.AppendEntity(circle2);
                ta.AddNewlyCreatedDBObject(circle2, true);


            }
            catch { }
            return circle2;

        }
        /// <summary>
        /// Offsets the line by the distance both ways and returns the copy whose infinite line lies
        /// nearer ClosestTo; on a tie it returns the positive-distance copy. The result is not
        /// added to the database.
        /// </summary>
        public static Line GetOffsetLine(Line L1, double OffsetDistance, Point3d ClosestTo)
        {

            Line L = new Line();
            var MOffset = (Line)L1.GetOffsetCurves(OffsetDistance)[0];
            var Mp = MOffset.GetClosestPointTo(ClosestTo, true);
            var Md = Mp.DistanceTo(ClosestTo);
            var MoffsetReverse = (Line)L1.GetOffsetCurves(-OffsetDistance)[0];
            var MRp = MoffsetReverse.GetClosestPointTo(ClosestTo, true);
            var Mrd = MRp.DistanceTo(ClosestTo);
            if (Mrd < Md)
            {
                L = MoffsetReverse;
            }
            else
            {
                L = MOffset;
            }
            return L;
        }
        /// <summary>
        /// Returns the unsigned offset of Point from the alignment, so the side the point lies on
        /// is lost.
        /// </summary>
        public static double GetDistanceFromTheAlignment(Alignment A, Point3d Point)
        {
            double Station = double.NaN;
            double Distance = double.NaN;
            A.StationOffset(Point.X, Point.Y, ref Station, ref Distance);
            return Math.Abs(Distance);
        }
        /// <summary>
        /// Projects the point to a station on MainAlignment and returns the absolute value of the
        /// first output of DistanceToAlignment at that station against OtherAlignment.
        /// </summary>
        public static double GetDistanceFromTheOtherAlignment(Alignment MainAlignment, Alignment OtherAlignment, Point3d PointOnMainAlignment)
        {
            double station1 = double.NaN;
            double distance1 = double.NaN;
            MainAlignment.StationOffset(PointOnMainAlignment.X, PointOnMainAlignment.Y, ref station1, ref distance1);
            double p1 = double.NaN;
            double p2 = double.NaN;
            MainAlignment.DistanceToAlignment(station1, OtherAlignment, ref p1, ref p2);
            return Math.Abs(p1);
        }

        /// <summary>
        /// Erases every feature line in the working database that ExtensionDictionaryHelper flags
        /// as a big or small drop, inside a TransactionHelper.Wrap call.
        /// </summary>
        public static void DeleteAllDrops()
        {
            var db = HostApplicationServices.WorkingDatabase;
            var civDoc = CivilDocument.GetCivilDocument(db);
            TransactionHelper.Wrap(ta =>
            {
                try
                {
                    var PLINES = db.GetAllObjectIdsOfType<FeatureLine>();
                    foreach (var pip in PLINES)
                    {
                        var ID = (ObjectId)pip;
                        // Each id is checked and erased in the same transaction. If any exception
                        // occurs, it is swallowed and the loop ends, so feature lines not yet
                        // visited stay in the drawing.
                        if (ExtensionDictionaryHelper.IsBigDrop(ID, ta) || ExtensionDictionaryHelper.IsSmallDrop(ID, ta))
                        {
                            var g = (FeatureLine)ta.GetObject(ID, OpenMode.ForWrite);
                            g.Erase();
                        }
                    }

                }
                catch { }
            }, false, false, false);
        }
        #endregion
    }
}
