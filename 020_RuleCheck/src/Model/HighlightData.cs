/*
 * Draws temporary highlight graphics through the AutoCAD transient manager and removes them again.
 * The constructor chosen decides which fields are filled. The alignment constructor sets stations
 * for the Alignment case, the two-point one sets the Station case, and the three-point one sets
 * the Arc case. PerformHighlight builds the graphics and keeps them in fields, and
 * PerformUnHighlight reads those same fields to erase them. Unhighlighting therefore has to follow
 * highlighting and should use the same viewport collection. Corridor has no case, so it draws
 * nothing. Dispose releases every stored object, including the alignment handed to the
 * constructor.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using System;

namespace RuleCheck.Model
{
    public class HighlightData : IDisposable
    {
        /// <summary>
        /// The stations are set only by the alignment constructor and bound the range copied for
        /// highlighting.
        /// </summary>
        private double StartStation { get; set; }
        private double EndStation { get; set; }
        /// <summary>
        /// The points are set only by the point constructors. PviPoint is filled only by the
        /// four-argument overload, which Arc needs.
        /// </summary>
        private Point3d StartPoint { get; set; }
        private Point3d EndPoint { get; set; }
        private Point3d PviPoint { get; set; }
        private HighlightCategory HighlightCategory { get; set; }
        private Alignment Alignment { get; set; }
        /// <summary>
        /// Holds the temporary alignment from the moment it is highlighted until it is
        /// unhighlighted. It is nulled afterwards so Dispose skips it.
        /// </summary>
        private Alignment AlignementToHighligt { get; set; }
        /// <summary>
        /// In-memory lines drawn as transients. The second one is used only by Arc.
        /// </summary>
        private Autodesk.AutoCAD.DatabaseServices.Line LineToHighlight { get; set; }
        private Autodesk.AutoCAD.DatabaseServices.Line LineToHighlight2 { get; set; }

        public HighlightData(Alignment alignement, double startStation, double endStation, HighlightCategory highlightCategory)
        {
            Alignment = alignement;
            this.StartStation = startStation;
            this.EndStation = endStation;
            this.HighlightCategory = highlightCategory;
        }

        public HighlightData(Point3d startPoint, Point3d endPoint, HighlightCategory highlightCategory)
        {
            this.HighlightCategory = highlightCategory;
            this.StartPoint = startPoint;
            this.EndPoint = endPoint;
        }
        public HighlightData(Point3d startPoint, Point3d endPoint, Point3d pviPoint, HighlightCategory highlightCategory)
        {
            this.HighlightCategory = highlightCategory;
            this.StartPoint = startPoint;
            this.EndPoint = endPoint;
            this.PviPoint = pviPoint;
        }

        public void PerformHighlight(IntegerCollection intColl)
        {
            _ = HostApplicationServices.WorkingDatabase;

            switch (HighlightCategory)
            {
                case HighlightCategory.Alignment:
                    {
                        try
                        {
                            // Creates an alignment named "temp" offset by 0.00001 from the source,
                            // limited to StartStation through EndStation and styled like the
                            // source. The result is an almost coincident copy of just that station
                            // range, which can be highlighted without touching the source
                            // alignment.
                            var AlignID = Autodesk.Civil.DatabaseServices.Alignment.CreateOffsetAlignment(
                              "temp",
                              Alignment.ObjectId,
                              0.00001,
                              Alignment.StyleId,
                              StartStation,
                              EndStation);
                            AlignementToHighligt = CivilExplorer.GetAlignment((ObjectId<Alignment>)AlignID);
                            // The alignment is added in highlight mode to the viewports listed in
                            // intColl. That same collection is needed later to erase it.
                            TransientManager.CurrentTransientManager.AddTransient(AlignementToHighligt, TransientDrawingMode.Highlight, 128, intColl);
                        }
                        catch
                        {
                            // Any failure leaves nothing drawn and is swallowed. If AddTransient
                            // itself threw, the field may still hold the new alignment.
                            break;
                        }
                        break;
                    }
                case HighlightCategory.Station:
                    {
                        try
                        {
                            // The line is built in memory only, from StartPoint to EndPoint.
                            LineToHighlight = new Autodesk.AutoCAD.DatabaseServices.Line(StartPoint, EndPoint);
                            TransientManager.CurrentTransientManager.AddTransient(LineToHighlight, TransientDrawingMode.Highlight, 128, intColl);
                        }
                        catch
                        {
                            break;
                        }
                        break;
                    }
                case HighlightCategory.Arc:
                    {
                        try
                        {
                            // Arc is shown as two segments, start to PVI and PVI to end, which
                            // outline the tangents meeting at the PVI.
                            LineToHighlight = new Autodesk.AutoCAD.DatabaseServices.Line(StartPoint, PviPoint);
                            TransientManager.CurrentTransientManager.AddTransient(LineToHighlight, TransientDrawingMode.Highlight, 128, intColl);

                            LineToHighlight2 = new Autodesk.AutoCAD.DatabaseServices.Line(PviPoint, EndPoint);
                            TransientManager.CurrentTransientManager.AddTransient(LineToHighlight2, TransientDrawingMode.Highlight, 128, intColl);
                        }
                        catch
                        {
                            break;
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Reverses PerformHighlight for the same category. It erases the transient, removes the
        /// object through CivilExplorer, and nulls the field so Dispose does not release it again.
        /// </summary>
        public void PerformUnHighlight(IntegerCollection intColl)
        {
            _ = HostApplicationServices.WorkingDatabase;


            switch (HighlightCategory)
            {
                case HighlightCategory.Alignment:
                    {
                        try
                        {
                            // If nothing was highlighted, the field is still null. The resulting
                            // exception is swallowed by the catch below.
                            TransientManager.CurrentTransientManager.EraseTransient(AlignementToHighligt, intColl);
                            CivilExplorer.RemoveObject(AlignementToHighligt.ObjectId);
                            AlignementToHighligt = null;
                        }
                        catch
                        {
                            break;
                        }
                        break;
                    }
                case HighlightCategory.Station:
                    {
                        try
                        {
                            TransientManager.CurrentTransientManager.EraseTransient(LineToHighlight, intColl);
                            CivilExplorer.RemoveObject(LineToHighlight.ObjectId);
                            LineToHighlight = null;
                        }
                        catch
                        {
                            break;
                        }
                        break;
                    }
                case HighlightCategory.Arc:
                    {
                        try
                        {
                            // If erasing the first line throws, the catch skips the second line
                            // entirely.
                            TransientManager.CurrentTransientManager.EraseTransient(LineToHighlight, intColl);
                            CivilExplorer.RemoveObject(LineToHighlight.ObjectId);
                            LineToHighlight = null;

                            TransientManager.CurrentTransientManager.EraseTransient(LineToHighlight2, intColl);
                            CivilExplorer.RemoveObject(LineToHighlight2.ObjectId);
                            LineToHighlight2 = null;
                        }
                        catch { break; }
                        break;
                    }
                default:
                    {

                        break;
                    }
            }
        }

        /// <summary>
        /// This also disposes the Alignment passed to the constructor, so the caller must not use
        /// that object after disposing this one.
        /// </summary>
        public void Dispose()
        {
            if (Alignment != null)
            {
                Alignment.Dispose();
            }
            if (AlignementToHighligt != null)
            {
                AlignementToHighligt.Dispose();
            }
            if (LineToHighlight != null)
            {
                LineToHighlight.Dispose();
            }
            if (LineToHighlight2 != null)
            {
                LineToHighlight2.Dispose();
            }
        }
    }
}
