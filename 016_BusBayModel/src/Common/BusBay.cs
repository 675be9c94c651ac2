/*
 * Builds bus bay geometry along a Civil 3D alignment, both as a live preview while the user picks
 * a station and as alignment objects in the drawing. BusBayMain carries the bay dimensions, side,
 * direction and picked station, taken from constructor arguments or from values stored in an
 * extension dictionary. CreatePolyline is the shared geometry step. The mouse-tracking handler
 * calls it on each pointer move to reshape a transient polyline, while CreateBusBay, UpdataBusBay
 * and EditBusBay call it to get a polyline that is turned into alignment entities. The fields
 * polyline1 and alignment are shared by GetMouseStation and TrackMouse, so they are set before the
 * point monitor is attached.
 */
using System;
using System.Windows;
using Autodesk.AutoCAD.ApplicationServices.Core;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.EditorInput;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System.Globalization;
using BusBay.Model.Model;
using Autodesk.AutoCAD.GraphicsInterface;

namespace BusBay.Model.Common
{
    public partial class BusBayMain
    {
        /// <summary>
        /// Outline reshaped by CreatePolyline. GetMouseStation and CreateBusBay each assign a fresh
        /// Polyline here; TrackMouse only reshapes the current one.
        /// </summary>
        private Polyline polyline1;

        /// <summary>
        /// Set in GetMouseStation's transaction and read by TrackMouse during the GetPoint prompt,
        /// which runs inside that same transaction.
        /// </summary>
        private Alignment alignment;

        public BayDefination Bay { get; set; }
        public Side Side { get; set; }
        public YesNO DynamicLink { get; set; }
        public Direction Direction { get; set; }
        /// <summary>
        /// Station of the bay start. TrackMouse overwrites it on each pointer move, and
        /// GetMouseStation returns the last value it wrote.
        /// </summary>
        public double PickedStation { get; set; }

        public ObjectId<Alignment> AlignmentID { get; set; }
        /// <summary>
        /// Shows polyline1 as a temporary graphic during the station pick, outside the database.
        /// </summary>
        TransientManager tm = TransientManager.CurrentTransientManager;

        /// <summary>
        /// Stores the arguments as the bay's state; startStation becomes PickedStation.
        /// </summary>
        public BusBayMain(BayDefination bay, Side side, double startStation, Direction direction, ObjectId alignmentID, YesNO dynamicLink)
        {

            Bay = bay;
            Side = side;
            PickedStation = startStation;
            Direction = direction;
            AlignmentID = (ObjectId<Alignment>)alignmentID;
            DynamicLink = dynamicLink;
        }
        /// <summary>
        /// Rebuilds the state from an extension dictionary by key name, casting the stored ints to
        /// Side and YesNO. Direction is not among the keys read, so it keeps its default value.
        /// </summary>
        public BusBayMain(ExtensionDictionary busbayData)
        {

            Bay = new BayDefination();
            Bay.Name = busbayData.Get<string>("Name");
            Bay.R1 = busbayData.Get<double>("R1");
            Bay.R2 = busbayData.Get<double>("R2");
            Bay.R3 = busbayData.Get<double>("R3");
            Bay.R4 = busbayData.Get<double>("R4");
            Bay.a = busbayData.Get<double>("a");
            Bay.l = busbayData.Get<double>("l");
            Bay.b = busbayData.Get<double>("b");
            Bay.t = busbayData.Get<double>("t");
            Side = (Side)busbayData.Get<int>("Side");
            DynamicLink = (YesNO)busbayData.Get<int>("DynamicLink");
            PickedStation = busbayData.Get<double>("PickedStation");
            AlignmentID = (ObjectId<Alignment>)busbayData.Get<ObjectId>("AlignmentID");

        }
        /// <summary>
        /// Lets the user pick a bay start station with a live preview and returns it. Returns 0
        /// when no alignment is set, when the prompt is not accepted, or when something throws
        /// before the pick is accepted, because the catch swallows exceptions.
        /// </summary>
        public double GetMouseStation(Settings setting)
        {

            // The guard checks this object's AlignmentID, while the preview itself runs against
            // setting.MainAlignment.
            if(AlignmentID.IsNull)
            {

                MessageBox.Show(Properties.Resources.ErrorAlignmentNotSelected);
                return 0;
            }

            var data = new Tuple<ObjectId, ObjectId>(ObjectId.Null, ObjectId.Null);
            bool IsPickedStation = false;


            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database curdb = doc.Database;
            var cured = doc.Editor;
            CivilDocument cdoc = CivilDocument.GetCivilDocument(curdb);
            TransactionHelper.Wrap(ta =>
            {
                try
                {
                    polyline1 = new Polyline();

                    polyline1.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 160);

                    // Registers the polyline as a Main-mode transient. TrackMouse calls
                    // UpdateTransient after each reshape so the display follows the cursor.
                    tm.AddTransient(polyline1, TransientDrawingMode.Main, 128, new IntegerCollection());

                    // Must be set before the handler is attached below, because TrackMouse reads
                    // this field.
                    alignment = ta.GetObject((ObjectId)setting.MainAlignment, OpenMode.ForRead) as Alignment;

                    // Attached before GetPoint so TrackMouse runs for each cursor move during the
                    // prompt; it is detached again once the prompt returns.
                    cured.PointMonitor += TrackMouse;
                    PromptPointOptions options = new PromptPointOptions("Select Station: ");

                    if (cured.GetPoint(options).Status == PromptStatus.OK)
                    {

                        // On acceptance the preview polyline goes into the database via AddEntity.
                        // PickedStation already holds the station from the last TrackMouse call.
                        AddEntity(polyline1, ta);


                        IsPickedStation = true;

                    }

                    // Detach the handler, drop the transient graphic and erase the polyline, in
                    // that order, so no part of the preview remains.
                    cured.PointMonitor -= TrackMouse;
                    tm.EraseTransient(polyline1, new IntegerCollection());
                    polyline1.Erase();

                }
                catch
                {

                }
            });
            if (IsPickedStation)
            {
                return PickedStation;
            }
            else
            {
                return 0;
            }



        }
        /// <summary>
        /// Point monitor handler. It projects the raw cursor point onto the alignment, takes that
        /// point's station, reshapes polyline1 for it, shows the rounded station in the tooltip and
        /// stores it in PickedStation. Exceptions are swallowed, so a failure on one move skips the
        /// tooltip, the refresh and the station update for that move.
        /// </summary>
        public void TrackMouse(object sender, PointMonitorEventArgs e)
        {

            try
            {


                var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                Autodesk.AutoCAD.DatabaseServices.Database curdb = doc.Database;
                var cured = doc.Editor;
                Point3d SelectPt = e.Context.RawPoint;

                double sta = Double.NaN;
                double off = Double.NaN;
                // Passing false means the alignment is not extended, so the projected point and
                // its station stay within the alignment's own range.
                Point3d p = alignment.GetClosestPointTo(SelectPt, false);
                alignment.StationOffset(p.X, p.Y, ref sta, ref off);

                CreatePolyline(sta, Bay, Side, Direction, polyline1, alignment);

                // Invariant culture keeps a dot as the decimal separator; for example, 123.456
                // shows as 123.46.
                e.AppendToolTipText("\n Busbay Start Station: " + Convert.ToString(Math.Round(sta, 2), CultureInfo.InvariantCulture));
                tm.UpdateTransient(polyline1, new IntegerCollection());
                PickedStation = sta;
            }
            catch
            {


            }




        }
        /// <summary>
        /// Rebuilds PLine as the bay outline for a start station. The outline runs as an R1
        /// transition off the centerline, a taper over length a out to offset t, a straight of
        /// length l at that offset, and a return over b to the centerline, with the corners rounded
        /// by R2, R3 and R4. Stations are measured along MainAlignment, and offsets take their sign
        /// from side. Dimensions are flipped for the opposite direction or the left side and
        /// flipped back in finally, so the caller's BayDefination is unchanged even if building
        /// throws.
        /// </summary>
        public void CreatePolyline(double StartStation, BayDefination bay, Side side, Direction direction, Polyline PLine, Alignment MainAlignment)
        {
            // Flipped before any geometry so every dimension read below sees the flipped values.
            // The finally block repeats this exact condition to undo it.
            if (direction == Direction.OppositeDirection || side == Side.Left)
            {
                bay.ChangeToOppositeDirection();
            }

            try
            {


                var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                Autodesk.AutoCAD.DatabaseServices.Database curdb = doc.Database;
                var cured = doc.Editor;


                // Scratch polyline used only to measure the R1 arc. It runs from the centerline at
                // StartStation to the centerline 5 units on, then to the taper end at station +5+a
                // and offset ±t.
                Polyline PolylineTemp = new Polyline();


                double X1 = Double.NaN;
                double Y1 = Double.NaN;
                MainAlignment.PointLocation(StartStation, 0, ref X1, ref Y1);

                PolylineTemp.AddVertexAt(0, new Point2d(X1, Y1), 0, 0, 0);
                double X = Double.NaN;
                double Y = Double.NaN;
                MainAlignment.PointLocation(StartStation + 5, 0, ref X, ref Y);
                Point3d StartPoint = new Point3d(X1, Y1, 0);
                PolylineTemp.AddVertexAt(1, new Point2d(X, Y), 0, 0, 0);
                double X2 = Double.NaN;
                double Y2 = Double.NaN;
                if (side == Side.Right)
                {
                    MainAlignment.PointLocation(StartStation + 5 + bay.a, bay.t, ref X2, ref Y2);
                }
                else
                {

                    MainAlignment.PointLocation(StartStation + 5 + bay.a, -bay.t, ref X2, ref Y2);

                }

                Point3d TapperEndPoint = new Point3d(X2, Y2, 0);
                PolylineTemp.AddVertexAt(2, new Point2d(TapperEndPoint.X, TapperEndPoint.Y), 0, 0, 0);
                // Fillets the middle vertex; the exploded pieces are then searched for the Arc
                // this produces.
                PolylineTemp.FilletAt(1, bay.R1, true);
                DBObjectCollection newLines = new DBObjectCollection();
                PolylineTemp.Explode(newLines);

                Arc MyArc = new Arc();

                // If several arcs appear, the last one wins; if none appears, MyArc stays the
                // empty Arc created above.
                foreach (var ent in newLines)
                {



                    if (ent.GetType() == typeof(Arc))
                    {

                        MyArc = ent as Arc;
                    }
                }
                var MiddlePoint = MyArc.GetPointAtDist(MyArc.Length / 2);

                double sta = Double.NaN;
                double off = Double.NaN;
                MainAlignment.StationOffset(MiddlePoint.X, MiddlePoint.Y, ref sta, ref off);


                Point2d EndPoint = new Point2d(MyArc.EndPoint.X, MyArc.EndPoint.Y);
                Point2d StartPoint1 = new Point2d(MyArc.StartPoint.X, MyArc.StartPoint.Y);

                double staend = Double.NaN;
                double offend = Double.NaN;

                MainAlignment.StationOffset(EndPoint.X, EndPoint.Y, ref staend, ref offend);

                // we is the signed station distance from the arc end to its midpoint. For example,
                // a midpoint at 103 and an end at 106 give we = -3, which places the transition
                // vertex 3 units before StartStation.
                double we = sta - staend;

                double XS = Double.NaN;
                double YS = Double.NaN;
                MainAlignment.PointLocation(sta, 0, ref XS, ref YS);
                Point3d SsoPoint = new Point3d(XS, YS, 0);


                // Clears all of PLine's vertices so each call rebuilds the outline from scratch,
                // which lets one preview polyline be reused on every mouse move.
                PLine.Reset(false, 0);



                PLine.AddVertexAt(0, new Point2d(X1, Y1), 0, 0, 0);



                double XT = Double.NaN;
                double YT = Double.NaN;
                MainAlignment.PointLocation(StartStation + we, 0, ref XT, ref YT);
                Point3d TransitionPoint1 = new Point3d(XT, YT, 0);
                double th = Double.NaN;
                double hh = Double.NaN;
                // Re-projecting the transition point gives th, the base station that all later
                // vertices are measured from.
                MainAlignment.StationOffset(TransitionPoint1.X, TransitionPoint1.Y, ref th, ref hh);


                PLine.AddVertexAt(1, new Point2d(TransitionPoint1.X, TransitionPoint1.Y), 0, 0, 0);


                if (side == Side.Right)
                {
                    MainAlignment.PointLocation(th + bay.a, bay.t, ref X2, ref Y2);
                }
                else
                {

                    MainAlignment.PointLocation(th + bay.a, -bay.t, ref X2, ref Y2);

                }

                PLine.AddVertexAt(2, new Point2d(X2, Y2), 0, 0, 0);
                // The fillet's boolean flag flips with side, as the offset sign does.
                if (side == Side.Right)
                {
                    PLine.FilletAt(1, bay.R1, true);

                }
                else
                {

                    PLine.FilletAt(1, bay.R1, false);

                }



                // Dropping vertex 0 makes the outline begin at the vertex the R1 fillet produced.
                // The displacement at the end then moves this start onto StartStation.
                PLine.RemoveVertexAt(0);
                double X3 = Double.NaN;
                double Y3 = Double.NaN;
                if (side == Side.Right)
                {
                    MainAlignment.PointLocation(th + bay.a + bay.l, bay.t, ref X3, ref Y3);
                }
                else
                {

                    MainAlignment.PointLocation(th + bay.a + bay.l, -bay.t, ref X3, ref Y3);

                }

                PLine.AddVertexAt(PLine.NumberOfVertices, new Point2d(X3, Y3), 0, 0, 0);
                double X4 = Double.NaN;
                double Y4 = Double.NaN;
                if (side == Side.Right)
                {
                    MainAlignment.PointLocation(th + bay.a + bay.l + bay.b, 0, ref X4, ref Y4);
                }
                else
                {

                    MainAlignment.PointLocation(th + bay.a + bay.l + bay.b, 0, ref X4, ref Y4);

                }

                PLine.AddVertexAt(PLine.NumberOfVertices, new Point2d(X4, Y4), 0, 0, 0);
                double X5 = Double.NaN;
                double Y5 = Double.NaN;
                if (side == Side.Right)
                {
                    // X5 lies 3 units past the return point, on the centerline, only to give the
                    // R4 corner a second leg; the last vertex is removed after filleting.
                    MainAlignment.PointLocation(th + bay.a + bay.l + bay.b + 3, 0, ref X5, ref Y5);
                }
                else
                {

                    MainAlignment.PointLocation(th + bay.a + bay.l + bay.b + 3, 0, ref X5, ref Y5);
                }

                PLine.AddVertexAt(PLine.NumberOfVertices, new Point2d(X5, Y5), 0, 0, 0);

                // Indices 2, 4 and 6 hit the offset entry point, the far offset point and the
                // return point only if each earlier fillet adds exactly one vertex.
                if (side == Side.Right)
                {
                    PLine.FilletAt(2, bay.R2, false);

                    PLine.FilletAt(4, bay.R3, false);

                    PLine.FilletAt(6, bay.R4, true);
                }
                else
                {
                    PLine.FilletAt(2, bay.R2, true);

                    PLine.FilletAt(4, bay.R3, true);

                    PLine.FilletAt(6, bay.R4, false);
                }


                PLine.RemoveVertexAt(PLine.NumberOfVertices - 1);


                // Shifts the whole outline so its start lands on the centerline point at
                // StartStation. For example, a start at (10,2) with StartPoint at (9,2) moves
                // every vertex by (-1,0).
                var temp = StartPoint.GetVectorTo(PLine.StartPoint);
                PLine.TransformBy(Matrix3d.Displacement(-temp));

                if (direction == Direction.OppositeDirection)
                {

                    // Reversing runs the outline the other way for the opposite direction. A left
                    // side alone flips only the dimensions, not the vertex order.
                    PLine.ReverseCurve();
                }

            }


            finally
            {
                if (direction == Direction.OppositeDirection || side == Side.Left)
                {
                    bay.ChangeToOppositeDirection();
                }
            }

        }

        /// <summary>
        /// Regenerates the geometry from this object's stored state and replaces the entities of
        /// the existing alignment OldBusBayID in place, leaving its ObjectId, name, layer and style
        /// as they were. A throwaway alignment named from "Dummy" is built from a temporary
        /// polyline to turn the outline into alignment entities, which are then copied across.
        /// </summary>
        public void UpdataBusBay(Transaction ta, ObjectId OldBusBayID)
        {



            Polyline PolylineTemp = new Polyline();



            CivilDocument cdoc = CivilDocument.GetCivilDocument(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database);


            var mainAlign = ta.GetObject((ObjectId)AlignmentID, OpenMode.ForRead) as Alignment;

            // Opened for write because its entity list is cleared and refilled below.
            Alignment Oldalignment = ta.GetObject(OldBusBayID, OpenMode.ForWrite) as Alignment;


            CreatePolyline(PickedStation, Bay, Side, Direction, PolylineTemp, mainAlign);

            // The polyline must be in the database because Alignment.Create receives it by
            // ObjectId through PolylineOptions.
            AddEntity(PolylineTemp, ta);


            PolylineOptions pOp = new PolylineOptions();
            pOp.PlineId = PolylineTemp.ObjectId;
            // With false, the source polyline is left alone and is removed by the explicit Erase
            // below.
            pOp.EraseExistingEntities = false;


            ObjectId AlignmentId = Alignment.Create(cdoc, pOp, Alignment.GetNextUniqueName("Dummy"),
             ObjectId.Null, HostApplicationServices.WorkingDatabase.LayerZero, CivilHelper.GetAlignmentStyleId(ta, ""),
              CivilHelper.GetAlignmentlabelSetId(ta, ""));


            using (Alignment newalignment = ta.GetObject(AlignmentId, OpenMode.ForWrite) as Alignment)
            {
                PolylineTemp.Erase();

                // Only Line and Arc entities are copied, as fixed entities built from their end
                // points, plus radius and direction for arcs. Any other entity type in the dummy
                // alignment is skipped.
                Oldalignment.Entities.Clear();
                foreach (AlignmentEntity entity in newalignment.Entities)
                {
                    if (entity.EntityType == AlignmentEntityType.Line)
                    {
                        AlignmentLine lineEntity = entity as AlignmentLine;


                        Oldalignment.Entities.AddFixedLine(new Point3d(lineEntity.StartPoint.X, lineEntity.StartPoint.Y, 0),
                         new Point3d(lineEntity.EndPoint.X, lineEntity.EndPoint.Y, 0));
                    }
                    else if (entity.EntityType == AlignmentEntityType.Arc)
                    {

                        AlignmentArc arcEntity = entity as AlignmentArc;

                        Point3d StartPoint = new Point3d(arcEntity.StartPoint.X, arcEntity.StartPoint.Y, 0);

                        Point3d EndPoint = new Point3d(arcEntity.EndPoint.X, arcEntity.EndPoint.Y, 0);

                        Oldalignment.Entities.AddFixedCurve(StartPoint, EndPoint,
                        arcEntity.Radius, arcEntity.Clockwise);
                    }

                }

                // The dummy alignment is erased once its entities are copied, so only OldBusBayID
                // carries the new geometry.
                newalignment.Erase();
            }
        }
        /// <summary>
        /// Replaces the entities the same way as UpdataBusBay, then brings the alignment's name,
        /// layer and style in line with setting, changing each one only when it differs.
        /// </summary>
        public void EditBusBay(Transaction ta, ObjectId OldBusBayID, Settings setting)
        {



            Polyline PolylineTemp = new Polyline();



            CivilDocument cdoc = CivilDocument.GetCivilDocument(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database);


            var mainAlign = ta.GetObject((ObjectId)AlignmentID, OpenMode.ForRead) as Alignment;

            Alignment Oldalignment = ta.GetObject(OldBusBayID, OpenMode.ForWrite) as Alignment;


            CreatePolyline(PickedStation, Bay, Side, Direction, PolylineTemp, mainAlign);

            AddEntity(PolylineTemp, ta);


            PolylineOptions pOp = new PolylineOptions();
            pOp.PlineId = PolylineTemp.ObjectId;
            pOp.EraseExistingEntities = false;


            ObjectId AlignmentId = Alignment.Create(cdoc, pOp, Alignment.GetNextUniqueName("Dummy"),
             ObjectId.Null, HostApplicationServices.WorkingDatabase.LayerZero, CivilHelper.GetAlignmentStyleId(ta, ""),
              CivilHelper.GetAlignmentlabelSetId(ta, ""));


            using (Alignment newalignment = ta.GetObject(AlignmentId, OpenMode.ForWrite) as Alignment)
            {
                PolylineTemp.Erase();

                Oldalignment.Entities.Clear();
                foreach (AlignmentEntity entity in newalignment.Entities)
                {
                    if (entity.EntityType == AlignmentEntityType.Line)
                    {
                        AlignmentLine lineEntity = entity as AlignmentLine;


                        Oldalignment.Entities.AddFixedLine(new Point3d(lineEntity.StartPoint.X, lineEntity.StartPoint.Y, 0),
                         new Point3d(lineEntity.EndPoint.X, lineEntity.EndPoint.Y, 0));
                    }
                    else if (entity.EntityType == AlignmentEntityType.Arc)
                    {

                        AlignmentArc arcEntity = entity as AlignmentArc;

                        Point3d StartPoint = new Point3d(arcEntity.StartPoint.X, arcEntity.StartPoint.Y, 0);

                        Point3d EndPoint = new Point3d(arcEntity.EndPoint.X, arcEntity.EndPoint.Y, 0);

                        Oldalignment.Entities.AddFixedCurve(StartPoint, EndPoint,
                        arcEntity.Radius, arcEntity.Clockwise);
                    }

                }
                if (Oldalignment.Name != setting.AlignmentName)
                {

                    // The new name goes through GetNextUniqueName, so it can differ from
                    // setting.AlignmentName when that name is already in use.
                    Oldalignment.Name = Alignment.GetNextUniqueName(setting.AlignmentName);
                }
                if (Oldalignment.LayerId != (ObjectId)setting.layerID)
                {

                    Oldalignment.LayerId = (ObjectId)setting.layerID;
                }
                if (Oldalignment.StyleName != setting.AlignmentStyle)
                {

                    Oldalignment.StyleName = setting.AlignmentStyle;
                }
                newalignment.Erase();
            }
        }
        /// <summary>
        /// Builds a new bus bay alignment from setting and returns its ObjectId, or ObjectId.Null
        /// when anything in the transaction throws. Unlike the update paths, it reads station, bay,
        /// side and direction from setting rather than from this object's properties.
        /// </summary>
        public ObjectId CreateBusBay(Settings setting)
        {
            ObjectId Output;


            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            Autodesk.AutoCAD.DatabaseServices.Database curdb = doc.Database;
            var cured = doc.Editor;
            CivilDocument cdoc = CivilDocument.GetCivilDocument(curdb);
            Output = ObjectId.Null;

            TransactionHelper.Wrap(ta =>
            {

                try
                {
                    polyline1 = new Polyline();

                    // Added before CreatePolyline, so the outline is drawn into a
                    // database-resident polyline whose ObjectId feeds PolylineOptions.
                    AddEntity(polyline1, ta);




                    PolylineOptions pOp = new PolylineOptions();


                    Alignment MainAlignment = ta.GetObject((ObjectId)setting.MainAlignment, OpenMode.ForRead) as Alignment;


                    CreatePolyline(setting.PickedStation, setting.SelectedBusBay, setting.SelectedSide, setting.SelectedDirection, polyline1, MainAlignment);



                    pOp.PlineId = polyline1.ObjectId;
                    pOp.EraseExistingEntities = false;


                    // Name, layer, style and label set come from setting, and GetNextUniqueName
                    // keeps the name distinct from existing alignments.
                    ObjectId AlignmentId = Alignment.Create(cdoc, pOp, Alignment.GetNextUniqueName(setting.AlignmentName),
                     ObjectId.Null, (ObjectId)setting.layerID, CivilHelper.GetAlignmentStyleId(ta, setting.AlignmentStyle),
                      CivilHelper.GetAlignmentlabelSetId(ta, setting.AlignmentLabelStyle));

                    Output = AlignmentId;


                    // The polyline is erased once the alignment has been created from it, leaving
                    // only the alignment.
                    polyline1.Erase();


                }
                catch
                {

                }
            });
            return Output;
        }
    }
    /// <summary>
    /// Holds no state or behavior; its only member is a parameterless constructor.
    /// </summary>
    class CBusBay
    {
        public CBusBay()
        {
        }
    }
}
