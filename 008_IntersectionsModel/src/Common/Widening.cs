/*
 * Widens the left and right offset alignments of a main alignment along a stretch around an
 * intersection, using ids and distances from IntersectionSettings. The constructor only stores the
 * settings. AddWidening opens the objects in a TransactionHelper.Wrap transaction and finds one
 * point along the main alignment at the left transition length and one at the right transition
 * length. It turns both points into stations, then adds a widening region and a transition to each
 * offset alignment, lower station first. IsPossibleToAddWidening returns true unconditionally.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Intersections.Model.Settings;
using System;
using AutoCAD.Extensions.DatabaseServices;

namespace Intersections.Model.Common
{
    public partial class Widening
    {
        /// <summary>
        /// Gets the widening settings.
        /// </summary>
        /// <value>
        /// The widening settings.
        /// </value>
        private IntersectionSettings _Settings { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Widening"/> class.
        /// </summary>
        /// <param name="WideningSettings">The intersection settings.</param>
        public Widening(IntersectionSettings WideningSettings)
        {
            this._Settings = WideningSettings;
        }
        /// <summary>
        /// Adds the widening to the desired interpsection.
        /// </summary>
        public void AddWidening()
        {
            Database acCurDb;
            acCurDb = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;

            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            CivilDocument civilDocument = CivilDocument.GetCivilDocument(acCurDb);

            // The right stretch also includes IA and IV; e.g. a stopping distance of 50 with IA 10
            // and IV 5 gives 65.
            Double TransitionLength_Left = _Settings.StopingDistanceLeft;
            Double TransitionLength_Right = _Settings.StopingDistanceRight + _Settings.IA+ _Settings.IV;

            TransactionHelper.Wrap(ta =>
            {
                try
                {
                    var intersection = (Intersection)ta.GetObject(_Settings.IntersectionID, OpenMode.ForRead);
                    var mainAlignment = (Alignment)ta.GetObject(_Settings.MainAlignment, OpenMode.ForRead);
                    // Opened for write because widening regions and transitions are added to both
                    // offset alignments.
                    Alignment alignment_Left = (Alignment)ta.GetObject(_Settings.LeftOffsetAlignment, OpenMode.ForWrite);
                    Alignment alignment_Right = (Alignment)ta.GetObject(_Settings.RightOffsetAlignment, OpenMode.ForWrite);
                    // Used as the side reference that chooses the direction of the two distance
                    // points.
                    Point3d insideRegion = DropHelper.GetPointIntheRegion(ta, _Settings.CurbAlignmentID, intersection);

                    Point3d pointA = DropHelper.GetPointAtDistance(mainAlignment, intersection.Location, TransitionLength_Left, insideRegion);
                    Point3d pointB = DropHelper.GetPointAtDistanceFAR(mainAlignment, intersection.Location, TransitionLength_Right, insideRegion);

                    double station_pointA = Double.NaN, offSet_pointA = Double.NaN;
                    mainAlignment.StationOffset(pointA.X, pointA.Y, ref station_pointA, ref offSet_pointA);

                    double station_pointB = Double.NaN, offSet_pointB = Double.NaN;
                    mainAlignment.StationOffset(pointB.X, pointB.Y, ref station_pointB, ref offSet_pointB);

                    double dist1 = Double.NaN, brng1 = Double.NaN;
                    // Both distances are measured at station_pointA only; Math.Abs below makes the
                    // side of each offset irrelevant.
                    mainAlignment.DistanceToAlignment(station_pointA, alignment_Left, ref dist1, ref brng1);

                    double dist2 = Double.NaN, brng2 = Double.NaN;
                    mainAlignment.DistanceToAlignment(station_pointA, alignment_Right, ref dist2, ref brng2);

                    // Keeps the smaller station as the start of the region, whichever way the two
                    // points fall along the alignment.
                    if (station_pointA < station_pointB)
                    {
                        // Widened offset = half the lane width + current distance; e.g. LaneWidth
                        // 3.5 and dist1 −5 give 6.75.
                        alignment_Left.OffsetAlignmentInfo.AddWidening(station_pointA, station_pointB, (_Settings.LaneWidth / 2 + Math.Abs(dist1)));
                        // Passes IZ and TransitionRadius on for the same station range as the
                        // widening just added.
                        this.AddTransition(alignment_Left, station_pointA, station_pointB, _Settings.IZ, _Settings.TransitionRadius);

                        alignment_Right.OffsetAlignmentInfo.AddWidening(station_pointA, station_pointB, (_Settings.LaneWidth / 2 + Math.Abs(dist2)));
                        this.AddTransition(alignment_Right, station_pointA, station_pointB, _Settings.IZ, _Settings.TransitionRadius);
                    }
                    else
                    {
                        alignment_Left.OffsetAlignmentInfo.AddWidening(station_pointB, station_pointA, (_Settings.LaneWidth / 2 + Math.Abs(dist1)));
                        this.AddTransition(alignment_Left, station_pointB, station_pointA, _Settings.IZ, _Settings.TransitionRadius);

                        alignment_Right.OffsetAlignmentInfo.AddWidening(station_pointB, station_pointA, (_Settings.LaneWidth / 2 + Math.Abs(dist2)));
                        this.AddTransition(alignment_Right, station_pointB, station_pointA, _Settings.IZ, _Settings.TransitionRadius);
                    }


                }
                catch (Exception ex)
                {
                    // Callers receive a plain Exception that carries only the original message.
                    throw new Exception(ex.Message);
                }
            });


        }

        /// <summary>
        /// This function determine if its possible to add widening depending on the settings.
        /// </summary>
        /// <returns>true if its possible.</returns>
        public bool IsPossibleToAddWidening()
        {
            return true;
        }
    }
}
