/*
 * Builds a small drop outline (a traffic-island shape) at a Civil 3D intersection and turns it
 * into a feature line. It reads the intersection and alignments named in the shared
 * IntersectionSettings, then draws temporary offset alignments and two corner arcs in model space.
 * If the arcs meet, it joins them with tangent lines and two fillets, makes the feature line and
 * tags it with the settings. It then erases every temporary object. IsPossibleToCreateSmallDrop
 * runs the full build as a probe and deletes the result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Security.AccessControl;
using System.Windows;

using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Runtime;
using AutoCAD.Extensions.UI;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

using Intersections.Model.ExtendedData;
using Intersections.Model.Settings;


namespace Intersections.Model.Common
{
    public class SmallDrop
    {             
        /// <summary>
        /// Settings shared by both methods; CreateDrop writes IntersectionID back into this object,
        /// so a probe run also changes it.
        /// </summary>
        private IntersectionSettings _Settings { get; set; }
        /// <summary>
        /// Radius used for both the top and bottom fillets; the constructor sets it to 0.75 and
        /// callers may change it before calling CreateDrop.
        /// </summary>
        public double FilletRadius { get; set; }
        public SmallDrop(IntersectionSettings DropSettings)
        {
            FilletRadius = 0.75;
            _Settings = DropSettings;         
        }

        /// <summary>
        /// Returns the new or updated feature line id, or a null ObjectId when the angle is out of
        /// range, the corner arcs do not meet, or any step throws. IsCreateNew and OldFeatureLineId
        /// are passed on unchanged to CivilHelper.CreateFeatureLine.
        /// </summary>
        public ObjectId CreateDrop(bool IsCreateNew , ObjectId OldFeatureLineId)
        {
            // Starts as ObjectId.Null and is set only on the success path, so every early exit
            // returns a null id.
            ObjectId FeatureLineID = new ObjectId();
            Database db = HostApplicationServices.WorkingDatabase;
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            CivilDocument civildoc = CivilDocument.GetCivilDocument(db);

            // Temporary objects are declared outside the transaction lambda so the try, the early
            // exit and the catch can all pass the same set to EraseEntites.
            Alignment LeftLane = null; Alignment LeftLaneEnd = null;
            Alignment DropAlignment = null;
            Alignment DropAlignmentLeft = null; Alignment DropAlignmentRight = null;
            Alignment DropAlignmentLeftOffset = null; Alignment LeftLaneOffset = null;
            Alignment DropAlignmentRightOffset = null; Alignment LeftLaneEndOffset = null;
            Autodesk.AutoCAD.DatabaseServices.Arc A1 = null; Autodesk.AutoCAD.DatabaseServices.Arc A2 = null;
            Autodesk.AutoCAD.DatabaseServices.Line L1 = null, L2 = null;
            Autodesk.AutoCAD.DatabaseServices.Arc FilletArcButtom = null;
            Autodesk.AutoCAD.DatabaseServices.Arc FilletArcTop = null;
            Alignment MRoadOffset = null;           
            TransactionHelper.Wrap(ta =>
            {
                var bt = ta.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                var ms = ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                // Looks the intersection up again by its selected name and stores the id in the
                // settings before it is opened.
                _Settings.IntersectionID =CivilHelper.GetIntersectionIdByName(ta, _Settings.SelectedIntersection);
                Autodesk.Civil.DatabaseServices.Intersection intersection = ta.GetObject(_Settings.IntersectionID, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Intersection;              
                Alignment alignment = ta.GetObject(_Settings.MainAlignment, OpenMode.ForRead) as Alignment;
                Alignment CrossRoad = ta.GetObject(_Settings.SecondaryAlignment, OpenMode.ForRead) as Alignment;
                Alignment MainRoadLAaneLeftOffset = ta.GetObject(_Settings.LeftOffsetAlignment, OpenMode.ForRead) as Alignment;
                Alignment MainRoadLaneRightOffset = ta.GetObject(_Settings.RightOffsetAlignment, OpenMode.ForRead) as Alignment;
                // pp is a point inside the curb return's region. It chooses between the left and
                // right main-road offset alignments and is passed to every offset call below as a
                // side reference.
                Point3d pp = DropHelper.GetPointIntheRegion(ta, _Settings.CurbAlignmentID, intersection);
                var Region = intersection.IntersectionRegions.Where(r => r.CurbReturnAlignmentId == _Settings.CurbAlignmentID).FirstOrDefault();
                Alignment MainRoadLaneOffset = ta.GetObject(DropHelper.GetMainOffsetAlignmet(MainRoadLAaneLeftOffset, MainRoadLaneRightOffset, pp), OpenMode.ForRead) as Alignment;
                // Accepts only crossing angles from 80 to 120 inclusive; for example 75 or 121
                // goes to the error message and returns a null id.
                if (_Settings.Alpha >= 80 && _Settings.Alpha <= 120)
                {
                    try
                    {
                        // intPoint is where the chosen main-road offset crosses the cross road;
                        // the lane offsets are built from it.
                        var intPoint = DropHelper.GetIntersectionPoint(MainRoadLaneOffset, CrossRoad);
                        double distanceFactor = DropHelper.GetDistanceFromTheOtherAlignment(alignment, MainRoadLaneOffset, intersection.Location);
                        MRoadOffset = DropHelper.CreateOffsetLane(ta, alignment, intPoint, distanceFactor, false);
                        // LeftLane and LeftLaneEnd use the same half lane width and differ only in
                        // the boolean flag passed to CreateOffsetLane.
                        LeftLane = DropHelper.CreateOffsetLane(ta, alignment, intPoint, _Settings.LaneWidth / 2, false);
                        LeftLaneEnd = DropHelper.CreateOffsetLane(ta, alignment, intPoint, _Settings.LaneWidth / 2, true);
                        // The constant 10 is passed here, and 20 is passed in the later call on
                        // DropAlignment.
                        var PointOnAlignment = DropHelper.GetPointAtDistanceWithOffset(ta, MRoadOffset, CrossRoad, 10, pp);
                        DropAlignment = DropHelper.CreateDropAlignment(ta, ms, CrossRoad, PointOnAlignment, intersection.Location, pp);
                        DropAlignmentLeft = DropHelper.CreateOffsetLane(ta, DropAlignment, pp, _Settings.DropWidth / 2, false);
                        DropAlignmentRight = DropHelper.CreateOffsetLane(ta, DropAlignment, pp, _Settings.DropWidth / 2, true);
                        DropAlignmentLeftOffset = DropHelper.CreateOffsetLane(ta, DropAlignmentLeft, pp, _Settings.R1Small, true);
                        LeftLaneOffset = DropHelper.CreateOffsetLane(ta, LeftLane, pp, _Settings.R1Small, false);
                        // The centre of the first corner circle is where DropAlignmentLeft and
                        // LeftLane cross after each is offset by R1Small.
                        var OffsetIntersectionPoint = DropHelper.GetIntersectionPoint(DropAlignmentLeftOffset, LeftLaneOffset);
                        // clipCircle is never added to the database; it serves only as geometry
                        // for finding contact points and later tangents.
                        Circle clipCircle = new Circle();
                        clipCircle.Radius = _Settings.R1Small;
                        clipCircle.Center = OffsetIntersectionPoint;
                        var PointIntersectR1L = DropHelper.GetIntersectionPoint(clipCircle, LeftLane);
                        var PointIntersectR1Drop = DropHelper.GetIntersectionPoint(clipCircle, DropAlignmentLeft);
                        // Each angle is the direction from the centre to a contact point, measured
                        // from the X axis in radians. For example, a centre at (0,0) and a point
                        // at (0,2) give π/2.
                        double EndAngleG1 = new Point2d(OffsetIntersectionPoint.X, OffsetIntersectionPoint.Y).GetVectorTo(new Point2d(PointIntersectR1Drop.X, PointIntersectR1Drop.Y)).Angle;
                        double StartAngleG1 = new Point2d(OffsetIntersectionPoint.X, OffsetIntersectionPoint.Y).GetVectorTo(new Point2d(PointIntersectR1L.X, PointIntersectR1L.Y)).Angle;
                        A1 = DropHelper.CreateArc(OffsetIntersectionPoint, Vector3d.ZAxis, _Settings.R1Small, StartAngleG1, EndAngleG1, intersection.Location);

                        // The arc must be in model space before the intersection, tangent and
                        // fillet helpers use it, and before it can be erased as a temporary.
                        ms.AppendEntity(A1);
                        ta.AddNewlyCreatedDBObject(A1, true);


                        // The second corner mirrors the first, using R2Small, DropAlignmentRight
                        // and LeftLaneEnd.
                        DropAlignmentRightOffset = DropHelper.CreateOffsetLane(ta, DropAlignmentRight, pp, _Settings.R2Small, false);
                        LeftLaneEndOffset = DropHelper.CreateOffsetLane(ta, LeftLaneEnd, pp, _Settings.R2Small, false);
                        var R2Point = DropHelper.GetIntersectionPoint(DropAlignmentRightOffset, LeftLaneEndOffset);
                        Circle clipCircle2 = new Circle();
                        clipCircle2.Radius = _Settings.R2Small;
                        clipCircle2.Center = R2Point;
                        var PointIntersectR2L = DropHelper.GetIntersectionPoint(clipCircle2, LeftLaneEnd);
                        var PointIntersectR2Drop = DropHelper.GetIntersectionPoint(clipCircle2, DropAlignmentRight);
                        double EndAngleR2 = new Point2d(R2Point.X, R2Point.Y).GetVectorTo(new Point2d(PointIntersectR2Drop.X, PointIntersectR2Drop.Y)).Angle;
                        double StartAngleR2 = new Point2d(R2Point.X, R2Point.Y).GetVectorTo(new Point2d(PointIntersectR2L.X, PointIntersectR2L.Y)).Angle;
                        // End and start angles go to CreateArc in the opposite order from the A1
                        // call.
                        A2 = DropHelper.CreateArc(R2Point, Vector3d.ZAxis, _Settings.R2Small, EndAngleR2, StartAngleR2, intersection.Location);
                        ms.AppendEntity(A2);
                        ta.AddNewlyCreatedDBObject(A2, true);



                        // Point3d.Origin is taken to mean the two corner arcs do not intersect. In
                        // that case the temporaries are erased, and the return leaves only the
                        // lambda with FeatureLineID still null.
                        if (DropHelper.GetIntersectionPoint(A1, A2, intPoint, true) == Point3d.Origin)
                        {
                            CivilHelper.EraseEntites(new List<Entity>() { LeftLane, LeftLaneEnd, DropAlignment,
                        DropAlignmentLeft,DropAlignmentRight,DropAlignmentLeftOffset,
                        LeftLaneOffset,DropAlignmentRightOffset,MRoadOffset,LeftLaneEndOffset,A1,A2,L1,L2,FilletArcButtom,FilletArcTop
                    });

                            return;
                        }

                        else
                        {
                            var pp2 = DropHelper.GetIntersectionPoint(MRoadOffset, DropAlignment, intPoint, true);
                            var IntersectionWithDropAl = DropHelper.GetPointAtDistanceWithOffset(ta, MRoadOffset, DropAlignment, 20, pp);
                            // Both tangent lines run from their corner circles toward
                            // IntersectionWithDropAl, with PointOnAlignment passed as the
                            // reference point.
                            L1 = DropHelper.TangentsToCircle(ta,ms,clipCircle, IntersectionWithDropAl, A1, PointOnAlignment);
                            L2 = DropHelper.TangentsToCircle(ta,ms,clipCircle2, IntersectionWithDropAl, A2, PointOnAlignment);

                            FilletArcButtom = DropHelper.CreateFilletOFTwoLines(ta, ms, L1, L2, FilletRadius, PointOnAlignment);

                            FilletArcTop = DropHelper.CreateFilletOfTwoArcs(ta, ms, clipCircle, A1, clipCircle2, A2, FilletRadius, IntersectionWithDropAl);

                            // The list order L1, A1, top fillet, A2, L2, bottom fillet follows the
                            // drop's outline and is the order given to CreateFeatureLine.
                            List<Curve> FeaturesLines = new List<Curve>() { L1, A1, FilletArcTop, A2, L2, FilletArcButtom };
                            FeatureLineID =CivilHelper.CreateFeatureLine(ta, ms, FeaturesLines, L1.Normal,_Settings.layerID,_Settings.SurfaceID, OldFeatureLineId, IsCreateNew);
                            // The temporaries are erased only after the feature line has been
                            // created from them.
                            CivilHelper.EraseEntites(new List<Entity>() { LeftLane, LeftLaneEnd, DropAlignment, DropAlignmentLeft,DropAlignmentRight,
                                  DropAlignmentLeftOffset,LeftLaneOffset,DropAlignmentRightOffset,
                                  MRoadOffset,LeftLaneEndOffset,A1,A2,L1,L2,FilletArcButtom,FilletArcTop
                            });
                            // Stores the settings on the new feature line's extension dictionary.
                            ExtensionDictionaryHelper.AddExtensionDictionarySmallDrop(FeatureLineID, _Settings);
                        }


                    }
                    catch
                    {
                        // Any exception is swallowed here. The list holds every temporary
                        // variable, and some may still be null depending on where the failure
                        // happened.
                        CivilHelper.EraseEntites(new List<Entity>() { LeftLane, LeftLaneEnd, DropAlignment,
                        DropAlignmentLeft,DropAlignmentRight,DropAlignmentLeftOffset,
                        LeftLaneOffset, MRoadOffset,DropAlignmentRightOffset,LeftLaneEndOffset,A1,A2,L1,L2,FilletArcButtom,FilletArcTop
                    });
                    }

                }
                else
                {
                    // The message box also appears when this method runs as the
                    // IsPossibleToCreateSmallDrop probe.
                    MessageBox.Show(Intersections.Model.Properties.Resources.OutOfRangeMessage, Intersections.Model.Properties.Resources.OutOfRange,MessageBoxButton.OK,MessageBoxImage.Error);
                }

            }, false, false, false);      
            return FeatureLineID;
        }

        /// <summary>
        /// Tests feasibility by doing a real build as a new feature line and erasing the result, so
        /// it costs a full CreateDrop run and updates _Settings.IntersectionID.
        /// </summary>
        public bool IsPossibleToCreateSmallDrop()
        {
            try
            {
                var id = CreateDrop(true, ObjectId.Null);
               
                // A null id covers every failed path of CreateDrop, including the out-of-range
                // angle and non-meeting arcs.
                if(!id.IsNull)
                {
                    CivilHelper.EraseEntites(new List<ObjectId> { id });
                    return true;
                }
                return false;
            }
            catch
            {
                // Exceptions that escape CreateDrop also count as not possible.
                return false;
            }
        }

    }
}
