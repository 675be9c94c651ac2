/*
 * Builds an offset copy of a Civil 3D TIN surface by way of a 3D solid. The surface is turned into
 * a solid down to elevation 0.001, and the solid body is offset. The solid is then cut by the
 * horizontal plane at that elevation and exploded down to lines. The lines lying above the plane
 * are fed into a new TIN surface. Each step runs in its own transaction and hands the next step an
 * ObjectId or an id collection. A step that fails shows its error and returns a null id or
 * whatever ids it has gathered.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using AutoCAD.Extensions.DatabaseServices;
using TinSurface = Autodesk.Civil.DatabaseServices.TinSurface;
using MessageBox = System.Windows.MessageBox;
using ActiveDoc = Autodesk.AutoCAD.ApplicationServices.Document;

namespace SurfaceOffset.Helpers
{
    public class GeometryModification
    {
        /// <summary>
        /// Runs the steps in order on the surface with the given id, and a null id returns at once.
        /// OffsetValue is the distance given to the solid offset and is also written into the new
        /// surface's name.
        /// </summary>
        public static void ExecuteAlgorithm(ObjectId id, double OffsetValue)
        {
            ActiveDoc ad = Application.DocumentManager.MdiActiveDocument;
            Database dd = ad.Database;
            if (id.IsNull)
                return;
            try
            {
                // The elevation 0.001 is also used by the slice plane in SliceSolid3D and by the
                // line filter in ExplodeSolid, so the three values must change together.
                var TempSolid = CreateSurfaceSolidAtElevation(id, 0.001);
                // A null id here means the solid step caught its own error, so the user gets a
                // message and no further step runs.
                if(TempSolid.IsNull)
                {
                    ShowMessageBox("Unable to create Offset Surface");
                    return;
                }
                // The offset must come before the slice, and the slice before the explode. The cut
                // at 0.001 is made on the body after it has been offset.
                var Solid = SliceSolid3D(AddOffsetToSolidBody(TempSolid, OffsetValue));
                var GeometryObjects = ExplodeSolid(Solid);
                CreateOffsetNewSurface(id, GeometryObjects, OffsetValue);
            }
            catch(Exception ex)
            { CivilHelper.ShowMessage(nameof(ExecuteAlgorithm), ex.Message); }
        }

        // The message box has a method of its own, so that the algorithm also runs where WPF is
        // absent (a method naming a WPF type fails as a whole when it is compiled there).
        static void ShowMessageBox(string Message) => MessageBox.Show(Message);

        /// <summary>
        /// Asks the TIN surface for solids between it and the fixed elevation and returns the id of
        /// the first one. On any error the message is shown and the returned id stays null, which
        /// the caller checks.
        /// </summary>
        static ObjectId CreateSurfaceSolidAtElevation(ObjectId SurfaceID, double Elevation)
        {
            ObjectId SolidID = new ObjectId();
            TransactionHelper.Wrap(ta =>
            {
                var bt = ta.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord ms = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                try
                {

                    var surfOrg = ta.GetObject(SurfaceID, OpenMode.ForWrite) as TinSurface;
                    var Solids = surfOrg.CreateSolidsAtFixedElevation(Elevation, surfOrg.Layer, 1);
                    // Only the first solid is used. If the call yields none, indexing throws and
                    // the catch below leaves SolidID null.
                    var solid = (Solid3d)ta.GetObject(Solids[0], OpenMode.ForWrite);
                    SolidID = solid.Id;


                }
                catch (Exception ex)
                { CivilHelper.ShowMessage("CreateSurfaceSolidAtElevation", ex.Message); }
            }, false, false, false
            );
            return SolidID;
        }

        /// <summary>
        /// Builds a surface from the solid's boundary representation, adds it to model space and
        /// offsets it by OffsetValue. The empty inner catch leaves the returned id null if any of
        /// that throws.
        /// </summary>
        static ObjectId AddOffsetToSurface(ObjectId SolidID, double OffsetValue)
        {
            ObjectId SurfaceID = new ObjectId();
            List<SubentityId> ent = new List<SubentityId>();

            TransactionHelper.Wrap(ta =>
            { 
                try
                {
                    var bt = ta.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord ms = ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                    var Solid = ta.GetObject(SolidID, OpenMode.ForWrite) as Solid3d;
                    Surface solids = new Surface();
                    using (var brep = new Brep(Solid))
                    {
                        try
                        {
                            var Srf = brep.Surf;


                            ms.AppendEntity(Srf);
                            ta.AddNewlyCreatedDBObject(Srf, true);

                            var OffsetSrf = Surface.CreateOffsetSurface(Srf, OffsetValue, true);
                            SurfaceID = OffsetSrf;
                        }
                        catch
                        { 
                        }
                    }

                    // The source solid is erased even when the inner step failed, so the caller
                    // gets back either the offset surface id or a null id.
                    Solid.UpgradeOpen();
                    Solid.Erase();
                }
                catch (Exception ex)
                { CivilHelper.ShowMessage(nameof(AddOffsetToSurface), ex.Message);

                    // The catch reopens the solid to erase it, so a failed step leaves no
                    // temporary solid behind.
                    var Solid = ta.GetObject(SolidID, OpenMode.ForWrite) as Solid3d;

                    Solid.UpgradeOpen();
                    Solid.Erase();
                }
            }, false, false, false
            );
            return SurfaceID;
        }

        /// <summary>
        /// Cleans the solid and then offsets its body in place, so the returned id is the id it was
        /// given. On error the solid is erased and a null id is returned, and the slice step then
        /// fails with its own message.
        /// </summary>
        static ObjectId AddOffsetToSolidBody(ObjectId SolidID, double OffsetValue)
        {
            ObjectId solidid = new ObjectId();
            List<SubentityId> ent = new List<SubentityId>();

            TransactionHelper.Wrap(ta =>
            {
                try
                {
                    var bt = ta.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord ms = ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    // The using block disposes the opened solid when the block ends, while the
                    // transaction is still open.
                    using (var Solid = ta.GetObject(SolidID, OpenMode.ForWrite) as Solid3d)
                    {
                        Solid.CleanBody();
                        Solid.OffsetBody(OffsetValue);
                        solidid = Solid.ObjectId;
                    }
                }
                catch (Exception ex)
                {
                    CivilHelper.ShowMessage(nameof(AddOffsetToSolidBody), ex.Message); 

                    var Solid = ta.GetObject(SolidID, OpenMode.ForWrite) as Solid3d;

                    Solid.UpgradeOpen();
                    Solid.Erase();
                }
            }, false, false, false
            );
            return solidid;
        }

        /// <summary>
        /// Cuts the solid in place with the plane and returns its id, or returns a null id after
        /// showing the error.
        /// </summary>
        public static ObjectId SliceSolid3D(ObjectId SolidID)
        {
            ObjectId solidid = new ObjectId();
            // All three points lie at z = 0.001, so the plane is horizontal at the elevation the
            // solid was built down to. Its normal is (p2-p1)×(p3-p1) = (0,5,0)×(5,0,0) =
            // (0,0,-25), which points down the Z axis.
            Point3d p1 = new Point3d(0, 0, 0.001);
            Point3d p2 = new Point3d(0, 5, 0.001);
            Point3d p3 = new Point3d(5, 0, 0.001);

            var plane = new Plane(p1, p2, p3);
            TransactionHelper.Wrap(ta =>
            {
                try
                {
                    var Solid = ta.GetObject(SolidID, OpenMode.ForWrite) as Solid3d;

                    Solid.Slice(plane);
                    solidid = Solid.ObjectId;
                }
                catch (Exception ex)
                {
                    CivilHelper.ShowMessage(nameof(SliceSolid3D), ex.Message);
                }
            }, false, false, false
            );

            return solidid;
        }

        /// <summary>
        /// Makes the same horizontal cut as SliceSolid3D, applied to a Surface entity through
        /// SliceByPlane. Returns the surface id, or a null id after an error message.
        /// </summary>
        public static ObjectId SliceSurface(ObjectId SurfaceID)
        {
            ObjectId solidid = new ObjectId();
            Point3d p1 = new Point3d(0, 0, 0.001);
            Point3d p2 = new Point3d(0, 5, 0.001);
            Point3d p3 = new Point3d(5, 0, 0.001);

            var plane = new Plane(p1, p2, p3);
            TransactionHelper.Wrap(ta =>
            {
                try
                {
                    var Solid = ta.GetObject(SurfaceID, OpenMode.ForWrite) as Surface;

                    Solid.SliceByPlane(plane);
                    solidid = Solid.ObjectId;
                }
                catch (Exception ex)
                {
                    CivilHelper.ShowMessage(nameof(SliceSurface), ex.Message);
                }
            }, false, false, false
            );

            return solidid;
        }

        /// <summary>
        /// Explodes the solid once, adds the pieces to the current space, then explodes each piece
        /// again and keeps only lines lying above the slice plane. The returned ids are those
        /// lines. The solid and every first-level piece are erased, and second-level entities that
        /// are not kept are never added to the database.
        /// </summary>
        static ObjectIdCollection ExplodeSolid(ObjectId SolidID)
        {
            ObjectIdCollection IDS = new ObjectIdCollection();
            TransactionHelper.Wrap(ta =>
            {
                Database db = Application.DocumentManager.MdiActiveDocument.Database;
                BlockTableRecord ms = (BlockTableRecord)ta.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                try
                {
                    var Solid = ta.GetObject(SolidID, OpenMode.ForWrite) as Solid3d;
                    DBObjectCollection col = new DBObjectCollection();
                    Solid.Explode(col);
                    Solid.UpgradeOpen();
                    Solid.Erase();
                    // grab objects
                    foreach (DBObject ex in col)
                    {
                        Entity ente = (Entity)ex;
                        // Pieces are appended before their own explode so that they are database
                        // objects with ids when they are erased below.
                        ms.AppendEntity(ente);
                        ta.AddNewlyCreatedDBObject(ente, true);
                    }
                    foreach (DBObject exe in col)
                    {
                        DBObjectCollection colo = new DBObjectCollection();
                        Entity enteya = (Entity)exe;
                        enteya.Explode(colo);
                        enteya.UpgradeOpen();
                        enteya.Erase();
                        foreach (DBObject ex in colo)
                        {
                            Entity ente = (Entity)ex;
                            if (ente is Line l)
                            {
                                // Keeps a line only if both of its ends lie above z = 0.0019,
                                // because Z minus 0.001 must exceed 0.0009. An end at Z = 0.001
                                // gives 0 and is dropped, while one at Z = 2.5 gives 2.499 and is
                                // kept. This drops the edges lying on the cut.
                                if (l.StartPoint.Z - 0.001 > 0.0009 && l.EndPoint.Z - 0.001 > 0.0009)
                                {
                                    ms.AppendEntity(ente);
                                    ta.AddNewlyCreatedDBObject(ente, true);
                                    // The id is valid here because AppendEntity has just assigned
                                    // one to the line.
                                    IDS.Add(l.ObjectId);
                                }
                            }
                        }
                    }


                }
                catch (Exception ex)
                { CivilHelper.ShowMessage(nameof(ExplodeSolid), ex.Message); }
            }, false, false, false
            );
            return IDS;
        }

        /// <summary>
        /// Uses the same two-level explode and line filter as ExplodeSolid, but for a Surface
        /// entity. Any error is swallowed without a message, and the ids gathered so far are
        /// returned.
        /// </summary>
        static ObjectIdCollection ExplodeSurface(ObjectId SurfaceID)
        {
            ObjectIdCollection IDS = new ObjectIdCollection();
            TransactionHelper.Wrap(ta =>
            {
                Database db = Application.DocumentManager.MdiActiveDocument.Database;
                BlockTableRecord ms = (BlockTableRecord)ta.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                try
                {
                    var Solid = ta.GetObject(SurfaceID, OpenMode.ForWrite) as Surface;
                    DBObjectCollection col = new DBObjectCollection();
                    Solid.Explode(col);
                    Solid.UpgradeOpen();
                    Solid.Erase();
                    // grab objects
                    foreach (DBObject ex in col)
                    {
                        Entity ente = (Entity)ex;
                        ms.AppendEntity(ente);
                        ta.AddNewlyCreatedDBObject(ente, true);
                    }
                    foreach (DBObject exe in col)
                    {
                        DBObjectCollection colo = new DBObjectCollection();
                        Entity enteya = (Entity)exe;
                        enteya.Explode(colo);
                        enteya.UpgradeOpen();
                        enteya.Erase();
                        foreach (DBObject ex in colo)
                        {
                            Entity ente = (Entity)ex;
                            if (ente is Line l)
                            {
                                if (l.StartPoint.Z - 0.001 > 0.0009 && l.EndPoint.Z - 0.001 > 0.0009)
                                {
                                    ms.AppendEntity(ente);
                                    ta.AddNewlyCreatedDBObject(ente, true);
                                    IDS.Add(l.ObjectId);
                                }
                            }
                        }
                    }


                }
                catch
                { }
            }, false, false, false
            );
            return IDS;
        }

        /// <summary>
        /// Creates a TIN surface named after the original plus the offset, fills it from the kept
        /// lines and copies the original style. The lines are erased afterwards, and errors are
        /// reported through the message helper.
        /// </summary>
        static void CreateOffsetNewSurface(ObjectId OriginalSurface, ObjectIdCollection GeometryObjects, double Offsetvalue)
        {
            TransactionHelper.Wrap(ta =>
            {
                Database db = Application.DocumentManager.MdiActiveDocument.Database;
                BlockTableRecord ms = (BlockTableRecord)ta.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                try
                {
                    TinSurface old = (TinSurface)ta.GetObject(OriginalSurface, OpenMode.ForRead);
                    // Invariant culture keeps the decimal point fixed. An offset of 1.5 on a
                    // surface named EG gives EG-Offset-1.5 in any locale.
                    ObjectId newSurfaceId = TinSurface.Create(db, old.Name + "-Offset-" + Offsetvalue.ToString(System.Globalization.CultureInfo.InvariantCulture));

                    // The surface is opened for write here, since it is modified by the next two
                    // calls.
                    TinSurface newSurface = (TinSurface)ta.GetObject(newSurfaceId, OpenMode.ForWrite);
                    // The lines are added as drawing objects of the new surface, and the original
                    // surface's description is passed along with them.
                    newSurface.DrawingObjectsDefinition.AddFromLines(GeometryObjects, true, old.Description);
                    newSurface.StyleId = old.StyleId;

                    // The lines are erased only after AddFromLines has been called on their ids.
                    foreach (ObjectId item in GeometryObjects)
                    {
                        Entity e = (Entity)ta.GetObject(item, OpenMode.ForRead);
                        e.UpgradeOpen();
                        e.Erase();
                    }
                }
                catch (Exception ex)
                {
                    CivilHelper.ShowMessage(nameof(CreateOffsetNewSurface), ex.Message);
                }
            }, false, false, false
            );
        }
    }
}
