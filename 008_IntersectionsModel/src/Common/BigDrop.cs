/*
 * Builds a "big drop" at a Civil 3D intersection and turns it into one feature line. CreateDrop
 * reads the intersection and alignments named in the shared IntersectionSettings, then uses
 * DropHelper to derive temporary offset alignments, two joined arcs, two tangent lines and two
 * fillets. It chains six curves into a feature line, optionally adds or removes a triangle, erases
 * the temporaries and records both resulting ids in extension dictionaries. All of this runs
 * inside one TransactionHelper.Wrap call, and an exception while building the geometry is caught
 * so that only the temporaries are erased and null is returned. IsPossibleToCreateBigDrop runs the
 * full build as a trial and erases what it made.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Intersections.Model.ExtendedData;
using Intersections.Model.Properties;
using Intersections.Model.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;


namespace Intersections.Model.Common
{
    /// <summary>
    /// Holds the drop's own radii and a settings object it both reads and writes: CreateDrop
    /// overwrites _Settings.IntersectionID and, when removing a triangle, _Settings.OldTriDropID,
    /// so the settings reflect the last run.
    /// </summary>
    public class BigDrop
    {

        /// <summary>
        /// Radius of the bottom fillet between L1 and L2; the top fillet does not use it and starts
        /// from its own 0.75.
        /// </summary>
        public double FilletRadius { get; set; }
        /// <summary>
        /// Distance by which Minor (or its right offset) is offset to get DropAlignmentRight, which
        /// fixes where arc A2 sits.
        /// </summary>
        public double DropOffset { get; set; }
        IntersectionSettings _Settings { get; set; }
        /// <summary>
        /// Only sets the defaults 0.75 and 2.5 and keeps the settings reference; nothing is read
        /// from the drawing until CreateDrop.
        /// </summary>
        public BigDrop(IntersectionSettings DropSettings)
        {
            FilletRadius = 0.75;
            DropOffset = 2.5;
            _Settings = DropSettings;
        }
        /// <summary>
        /// Returns (feature line id, triangle id) on success, or null when Alpha is out of range,
        /// when arcs A1 and A2 do not meet, or when a step in the geometry try block throws.
        /// IsCreateNew and OldFeatureLine are passed to the feature line and triangle helpers, and
        /// IsCreateNew false also allows an old triangle to be erased.
        /// </summary>
        public Tuple<ObjectId, ObjectId> CreateDrop( bool IsCreateNew , ObjectId OldFeatureLine)
        {
            // Assigned only inside the transaction lambda, so staying null is how every failure
            // path reaches the caller.
            Tuple<ObjectId, ObjectId> Output = null;
            Database db = HostApplicationServices.WorkingDatabase;
            Autodesk.AutoCAD.ApplicationServices.Document Doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            CivilDocument civDoc = CivilDocument.GetCivilDocument(db);
            // The temporaries are declared outside the try so that the success path and the catch
            // can both put them in the erase list, whatever they hold at that point.
            Alignment LeftLane = null;
            Alignment LeftLaneEnd = null;
            Alignment DropAlignment = null;
            Alignment DropAlignmentLeft = null;
            Alignment DropAlignmentRight = null;
            Alignment DropAlignmentLeftOffset = null;
            Alignment LeftLaneOffset = null;
            Alignment DropAlignmentRightOffset = null;
            Alignment LeftLaneEndOffset = null;
            Alignment MRoadOffset = null;
            Arc A1 = null;
            Arc A2 = null;
            Line L1 = null;
            Line L2 = null;
            Arc FilletArcButtom = null;
            Arc FilletArcTop = null;
            AutoCAD.Extensions.DatabaseServices.TransactionHelper.Wrap(ta =>
            {
                BlockTable bt = ta.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord br = ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                // The stored intersection id is looked up again from the selected name on every
                // run.
                _Settings.IntersectionID = CivilHelper.GetIntersectionIdByName(ta, _Settings.SelectedIntersection); //Selected intersection object id
                Intersection i = ta.GetObject(_Settings.IntersectionID, OpenMode.ForRead) as Intersection;
                Alignment Major = ta.GetObject(_Settings.MainAlignment, OpenMode.ForRead) as Alignment; //major alignment
                Alignment Minor = ta.GetObject(_Settings.SecondaryAlignment, OpenMode.ForRead) as Alignment; // minor alignment
                Alignment MajorOffset = ta.GetObject(_Settings.LeftOffsetAlignment, OpenMode.ForRead) as Alignment; //major Offset alignment
                Alignment MinorOffset = ta.GetObject(_Settings.RightOffsetAlignment, OpenMode.ForRead) as Alignment; //minor Offset alignment
                // insidePoint and MainOffsetalignment both derive from the curb return alignment
                // in the settings; insidePoint is passed to most later helper calls.
                Point3d insidePoint = DropHelper.GetPointIntheRegion(ta, _Settings.CurbAlignmentID, i);
                IntersectionRegion region = i.IntersectionRegions.Where(r => r.CurbReturnAlignmentId == _Settings.CurbAlignmentID).FirstOrDefault();
                ObjectId oldMajoralignment = DropHelper.GetMainOffsetAlignmet(MajorOffset, MinorOffset, insidePoint);
                Alignment MainOffsetalignment = ta.GetObject(oldMajoralignment, OpenMode.ForRead) as Alignment;


                // Only angles from 80 to 120 inclusive are built; Alpha 79.9 or 120.1 shows the
                // out-of-range message and the method returns null.
                if (_Settings.Alpha >= 80 && _Settings.Alpha <= 120)
                {
                    try
                    {
                        Point3d intpoint = DropHelper.GetIntersectionPoint(MainOffsetalignment, Minor);
                        double distance = DropHelper.GetDistanceFromTheOtherAlignment(Major, MainOffsetalignment, i.Location);
                        // MRoadOffset is the major alignment offset by the distance between Major
                        // and the main offset alignment, anchored where that offset meets Minor.
                        MRoadOffset = DropHelper.CreateOffsetLane(ta, Major, intpoint, distance, false);
                        if (_Settings.IsRightOffset)
                        {
                            // With a right offset, Minor is replaced by a newly created offset
                            // alignment, so it is erased at the end only in that case and the real
                            // minor alignment survives.
                            Minor = DropHelper.CreateOffsetLane(ta, Minor, insidePoint, _Settings.RightOffset, true);
                        }
                        // MArrowPoint (10) and MumTurnLocation (40) come from MRoadOffset and
                        // Minor and serve as reference points for the tangents and the bottom
                        // fillet.
                        Point3d MArrowPoint = DropHelper.GetPointAtDistanceWithOffset(ta, MRoadOffset, Minor, 10, insidePoint);
                        // LeftLane and LeftLaneEnd are offsets of Major by half a lane width, one
                        // with each value of the last flag.
                        LeftLane = DropHelper.CreateOffsetLane(ta, Major, intpoint, _Settings.LaneWidth / 2, false);
                        LeftLaneEnd = DropHelper.CreateOffsetLane(ta, Major, intpoint, _Settings.LaneWidth / 2, true);
                        // A point on both R2Big offsets lies R2Big from DropAlignmentRight and
                        // from LeftLaneEnd, so Oface is the centre of a circle of radius R2Big
                        // tangent to both.
                        DropAlignmentRight = DropHelper.CreateOffsetLane(ta, Minor, insidePoint, DropOffset, true);
                        DropAlignmentRightOffset = DropHelper.CreateOffsetLane(ta, DropAlignmentRight, insidePoint, _Settings.R2Big, false);
                        LeftLaneEndOffset = DropHelper.CreateOffsetLane(ta, LeftLaneEnd, insidePoint, _Settings.R2Big, false);
                        Point3d Oface = DropHelper.GetIntersectionPoint(DropAlignmentRightOffset, LeftLaneEndOffset);
                        Circle C1 = new Circle();
                        C1.Radius = _Settings.R2Big;
                        C1.Center = Oface;
                        // The tangent points p4 and p3 come from C1, and the angles are directions
                        // from Oface in the XY plane, so Z is ignored.
                        Point3d p4 = DropHelper.GetIntersectionPoint(C1, LeftLaneEnd);
                        Point3d p3 = DropHelper.GetIntersectionPoint(C1, DropAlignmentRight);
                        double startAngle = new Point2d(Oface.X, Oface.Y).GetVectorTo(new Point2d(p3.X, p3.Y)).Angle;
                        double endAngle = new Point2d(Oface.X, Oface.Y).GetVectorTo(new Point2d(p4.X, p4.Y)).Angle;
                        // A2 is appended to model space and registered with the transaction, so it
                        // is a database entity when it reaches the erase lists.
                        A2 = DropHelper.CreateArc(Oface, Vector3d.ZAxis, _Settings.R2Big, startAngle, endAngle, i.Location);
                        br.AppendEntity(A2);
                        ta.AddNewlyCreatedDBObject(A2, true);
                        // C2 is two units larger than C1; the ray NL1 from Oface to where
                        // MRoadOffset crosses C2 selects the point Dcenter on A2.
                        Circle C2 = new Circle();
                        C2.Radius = _Settings.R2Big + 2;
                        C2.Center = Oface;
                        Line NL1 = new Line();
                        NL1.StartPoint = C2.Center;
                        NL1.EndPoint = DropHelper.GetIntersectionPoint(MRoadOffset, C2, intpoint, true);
                        Point3d Dcenter = DropHelper.GetIntersectionPoint(A2, NL1); // intersection Between Arc and Ray
                        Circle C3 = new Circle();
                        // Center lies R1Big from LeftLane and R1Big from Dcenter, so arc A1 of
                        // radius R1Big touches LeftLane at p1 and passes through Dcenter on A2,
                        // joining the two arcs.
                        C3.Radius = _Settings.R1Big;
                        C3.Center = Dcenter;
                        LeftLaneOffset = DropHelper.CreateOffsetLane(ta, LeftLane, insidePoint, _Settings.R1Big, false);
                        Point3d Center = DropHelper.GetIntersectionPoint(LeftLaneOffset, C3, insidePoint, false);
                        Circle C4 = new Circle();
                        C4.Radius = _Settings.R1Big;
                        C4.Center = Center;
                        Point3d p1 = DropHelper.GetIntersectionPoint(C4, LeftLane);
                        Point3d p2 = Dcenter;
                        double startAngle2 = new Point2d(Center.X, Center.Y).GetVectorTo(new Point2d(p2.X, p2.Y)).Angle;
                        double endAngle2 = new Point2d(Center.X, Center.Y).GetVectorTo(new Point2d(p1.X, p1.Y)).Angle;
                        // The angles go in reverse order compared with A2, so A1 spans from p1 to
                        // Dcenter around Center.
                        A1 = DropHelper.CreateArc(Center, Vector3d.ZAxis, _Settings.R1Big, endAngle2, startAngle2, i.Location);
                        br.AppendEntity(A1);
                        ta.AddNewlyCreatedDBObject(A1, true);
                        Point3d MumTurnLocation = DropHelper.GetPointAtDistanceWithOffset(ta, MRoadOffset, Minor, 40, insidePoint);
                        // L1 and L2 are tangents from MumTurnLocation to C4 and C1, the full
                        // circles behind A1 and A2.
                        L1 = DropHelper.TangentsToCircle(ta, br, C4, MumTurnLocation, A1, MArrowPoint);
                        L2 = DropHelper.TangentsToCircle(ta, br, C1, MumTurnLocation, A2, MArrowPoint);
                        // An Origin result from the arc-to-arc intersection counts as no
                        // intersection: the temporaries are erased and the lambda returns with
                        // Output still null.
                        if (DropHelper.GetIntersectionPoint(A1, A2, intpoint, true) == Point3d.Origin)
                        {
                            List<Entity> entityToDelete = new List<Entity>()
                            {
                                MRoadOffset,
                                LeftLane,
                                LeftLaneEnd,
                                DropAlignment,
                                DropAlignmentLeft,
                                DropAlignmentRight,
                                DropAlignmentLeftOffset,
                                LeftLaneOffset,
                                DropAlignmentRightOffset,
                                LeftLaneEndOffset,
                                A1,A2,L1,L2,FilletArcButtom,FilletArcTop
                            };
                            if (_Settings.IsRightOffset)
                            {
                                entityToDelete.Add(Minor);
                            }
                            CivilHelper.EraseEntites(entityToDelete);
                            return;
                        }
                        // MidOfTangent is derived from Minor, L1, L2 and the value 1.25; L2 is
                        // then rebuilt as the tangent from that point to C1.
                        Point3d MidOfTangent = DropHelper.FindThePointAtSpecificDistanceFromAlignmentAndOffsetL2(ta, br, Minor, L1, L2, 1.25, MArrowPoint, insidePoint);


                        L2.EndPoint = MidOfTangent;
                        // Only the endpoints of the helper's line are copied into L2 and the line
                        // is erased at once, so L2 stays the same object in the curve chain and
                        // the erase lists.
                        Line MidOfTangentLine = DropHelper.TangentsToCircle(ta, br, C1, MidOfTangent, A2, MArrowPoint);
                        L2.StartPoint = MidOfTangentLine.StartPoint;
                        L2.EndPoint = MidOfTangentLine.EndPoint;
                        MidOfTangentLine.Erase();
                        bool isSuccess = true;
                        // isSuccess here means keep trying; the loop ends when it turns false or
                        // when the throw below jumps to the catch.
                        double filletradious = 0.75;
                        // The top fillet radius starts at 0.75 and grows by 0.1 until the fillet
                        // midpoint lies between 2 and 4 from MRoadOffset, or more than 5 away. A
                        // distance in [4, 5] or up to 2 keeps the loop going, and each rejected
                        // fillet is erased before the next try. Once the radius grows past the
                        // larger of R1Big and R2Big the drop cannot be built and the loop stops.
                        while (isSuccess)
                        {
                            FilletArcTop = DropHelper.CreateFilletOfTwoArcs(ta, br, C4, A1, C1, A2, filletradious, MumTurnLocation);
                            double dis = DropHelper.GetDistanceFromTheAlignment(MRoadOffset, FilletArcTop.GetPointAtDist(FilletArcTop.Length / 2));
                            if (dis > 2 && dis < 4)
                            {
                                isSuccess = false;
                            }
                            else if (dis > 5)
                            {
                                isSuccess = false;
                            }
                            else
                            {
                                filletradious += 0.1;
                                FilletArcTop.Erase();
                                // With R1Big 3 and R2Big 4 the radius goes 0.75, 0.85 … 3.95 (33
                                // fillets); the next step gives 4.05, above 4, so the exception is
                                // thrown and the catch erases every temporary.
                                if (filletradious > Math.Max(_Settings.R1Big, _Settings.R2Big))
                                {
                                    FilletArcTop = null;
                                    throw new InvalidOperationException();
                                }
                            }
                        }
                        // The bottom fillet closes the chain between L1 and L2 using FilletRadius.
                        FilletArcButtom = DropHelper.CreateFilletOFTwoLinesExtended(ta, br, L1, L2, FilletRadius, MArrowPoint);
                        ObjectId newTri = new ObjectId();
                        // Three exclusive cases: a triangle without a length when IsWithoutEdge, a
                        // triangle of TriangleLength otherwise, and, when no triangle is wanted,
                        // removal of an existing one only when editing.
                        if (_Settings.IsAddTriangle && _Settings.IsWithoutEdge)
                        {
                          newTri = Triangle.CreateTriangle(_Settings,MRoadOffset, i, A1, L1, insidePoint, ta, br,IsCreateNew,_Settings.OldTriDropID);
                        }
                        else if (_Settings.IsAddTriangle && !_Settings.IsWithoutEdge)
                        {
                            newTri = Triangle.CreateTriangleWithLength( _Settings, MRoadOffset, i, _Settings.TriangleLength, A1, L1, insidePoint, ta, br, IsCreateNew, _Settings.OldTriDropID);
                        }
                        else if(!_Settings.IsAddTriangle)
                        {
                            ObjectId OldTriangle = _Settings.OldTriDropID;
                            if (!OldTriangle.IsNull && !IsCreateNew)
                            {
                                try
                                {
                                    ta.GetObject(_Settings.OldTriDropID, OpenMode.ForWrite).Erase();
                                }
                                catch (Exception) {}
                                // The stored id is cleared even if the erase failed, so a missing
                                // triangle does not block later runs.
                                _Settings.OldTriDropID = new ObjectId();
                            }
                        }
                        // L1, A1, top fillet, A2, L2, bottom fillet is the order handed to the
                        // feature line builder.
                        List<Curve> Curves = new List<Curve>()
                            {
                                L1,A1,FilletArcTop,A2,L2,FilletArcButtom
                            };
                        ObjectId feature = CivilHelper.CreateFeatureLine(ta, br, Curves, L1.Normal, _Settings.layerID, _Settings.SurfaceID,OldFeatureLine,IsCreateNew);
                        // The temporaries are erased only after the feature line has been built
                        // from them.
                        List<Entity> entityToDelete2 = new List<Entity>()
                            {
                                MRoadOffset,
                                LeftLane,
                                LeftLaneEnd,
                                DropAlignment,
                                DropAlignmentLeft,
                                DropAlignmentRight,
                                DropAlignmentLeftOffset,
                                LeftLaneOffset,
                                DropAlignmentRightOffset,
                                LeftLaneEndOffset,
                                A1,A2,L1,L2,FilletArcButtom,FilletArcTop
                            };
                        if (_Settings.IsRightOffset)
                        {
                            entityToDelete2.Add(Minor);
                        }
                        CivilHelper.EraseEntites(entityToDelete2);
                        Output = new Tuple<ObjectId, ObjectId>(feature,newTri);
                        // The same ids and settings are written twice, once with true and once
                        // with false as the last argument.
                        ExtensionDictionaryHelper.AddExtensionDictionaryBigDrop(feature, newTri, _Settings, true);
                        ExtensionDictionaryHelper.AddExtensionDictionaryBigDrop(feature, newTri, _Settings, false);
                    }
                    catch
                    {
                        // Catches any exception from the geometry steps, including the one from
                        // the fillet loop, erases the temporaries and leaves Output null without
                        // rethrowing.
                        List<Entity> entityToDelete = new List<Entity>()
                            {
                                MRoadOffset,
                                LeftLane,
                                LeftLaneEnd,
                                DropAlignment,
                                DropAlignmentLeft,
                                DropAlignmentRight,
                                DropAlignmentLeftOffset,
                                LeftLaneOffset,
                                DropAlignmentRightOffset,
                                LeftLaneEndOffset,
                                A1,A2,L1,L2,FilletArcButtom,FilletArcTop
                            };
                        if (_Settings.IsRightOffset)
                        {
                            entityToDelete.Add( Minor);
                        }
                        CivilHelper.EraseEntites(entityToDelete);
                    }
                }
                else
                {
                    // This also appears during the trial run in IsPossibleToCreateBigDrop.
                    MessageBox.Show(Resources.OutOfRangeMessage, Resources.OutOfRange, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            });

            // Read after Wrap has run the lambda, so it holds whatever the lambda assigned.
            return Output;
        }

        /// <summary>
        /// check whether the Big drop is satisfying the conditions or not
        /// </summary>
        /// <returns></returns>
        public bool IsPossibleToCreateBigDrop()
        {
            try
            {
                // The trial really creates the feature line and perhaps a triangle in the drawing;
                // IsCreateNew true keeps any old triangle from being erased.
                Tuple<ObjectId, ObjectId> LHS = CreateDrop(true, ObjectId.Null);
                if (LHS == null)
                {
                    return false;
                }
                // Both ids are erased; the triangle id is passed as it is even when no triangle
                // was requested.
                List<ObjectId> entityToDelete = new List<ObjectId>()
                        {
                            LHS.Item1, LHS.Item2
                        };
                CivilHelper.EraseEntites(entityToDelete);
                return true;
            }
            catch
            {
                // Exceptions that escape CreateDrop's own catch, such as ones while reading the
                // settings objects, also yield false.
                return false;
            }
        }
    }
}
