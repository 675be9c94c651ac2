/*
 * Static helpers for the active Civil 3D drawing. They look up intersections by name and read each
 * region's curb-return alignment and angle, build arcs, and chain curves into a polyline that is
 * turned into a feature line. They also erase entities, resolve layers and handles, and let the
 * user pick a feature line whose extension dictionary holds intersection settings. Methods that
 * take a Transaction work inside the caller's open transaction; the others open their own through
 * TransactionHelper.Wrap, passing a transaction to a lambda and capturing results in locals. The
 * chain of calls runs CreateFeatureLine to CreatePolylineFromCurves to BulgeFromCurve, and
 * GetCurbAlignmentNames builds on GetIntersectionIdByName.
 */
using Autodesk.AutoCAD.DatabaseServices;

using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using System.Windows;
 

using Autodesk.AutoCAD.ApplicationServices;
 

using System.Windows.Controls;

using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

using Autodesk.AutoCAD.EditorInput;
using Intersections.Model.ExtendedData;

namespace Intersections.Model.Common
{
    public class CivilHelper
    {
        /// <summary>
        /// Returns the names of every Intersection in the working database, in the order the ids
        /// are enumerated; duplicate names are kept.
        /// </summary>
        public static List<string> GetListOfAllIntersections()
        {
            List<string> Names = new List<string>();
            var db = HostApplicationServices.WorkingDatabase;
            var ids = db.GetAllObjectIdsOfType<Intersection>();
            TransactionHelper.Wrap((ta) =>
            {
                foreach (ObjectId<Intersection> i in ids)
                {
                    Intersection Inter = (Intersection)ta.GetObject(i, OpenMode.ForRead);
                    Names.Add(Inter.Name);
                }
            });


            return Names;
        }

        /// <summary>
        /// Returns the first Intersection whose name equals Name exactly (case-sensitive), or the
        /// default null ObjectId when none matches; the lookup always uses the working database,
        /// whatever database ta belongs to.
        /// </summary>
        public static ObjectId GetIntersectionIdByName(Transaction ta, string Name)
        {
            ObjectId iD = new ObjectId();
            var db = HostApplicationServices.WorkingDatabase;
            var ids = db.GetAllObjectIdsOfType<Intersection>();

            foreach (ObjectId<Intersection> i in ids)
            {
                Intersection Inter = (Intersection)ta.GetObject(i, OpenMode.ForRead);

                if (Name == Inter.Name)
                {
                    return i;
                }
            }

            return iD;
        }
        /// <summary>
        /// Same search as the overload above, but run in its own transaction, so the result has to
        /// be passed out through the captured ID.
        /// </summary>
        public static ObjectId GetIntersectionIdByName(string Name)
        {
            ObjectId ID = new ObjectId();
       

            TransactionHelper.Wrap((ta) =>
            {
                var db = HostApplicationServices.WorkingDatabase;
                var ids = db.GetAllObjectIdsOfType<Intersection>();

                foreach (ObjectId<Intersection> i in ids)
                {
                    Intersection Inter = (Intersection)ta.GetObject(i, OpenMode.ForRead);

                    if (Name == Inter.Name)
                    {
                         ID = i;
                        // This return only leaves the lambda, ending the loop at the first match;
                        // the method then returns the captured ID.
                        return;
                    }
                }

            });

            return ID;
        }
        /// <summary>
        /// Opens each region's curb-return alignment and compares its name; a region whose
        /// alignment cannot be opened or cast is skipped by the empty catch, and the null ObjectId
        /// comes back when nothing matches.
        /// </summary>
        public static ObjectId GetCurbAlignmentByName(Transaction ta, ObjectId intersectionID, string Name)
        {
            ObjectId Id = new ObjectId();
            Intersection inter = (Intersection)ta.GetObject(intersectionID, OpenMode.ForRead);
            foreach (IntersectionRegion i in inter.IntersectionRegions)
            {
                try
                {
                    Alignment align = (Alignment)ta.GetObject(i.CurbReturnAlignmentId, OpenMode.ForRead);
                    if (align.Name == Name)
                    {
                        return i.CurbReturnAlignmentId;
                    }
                }
                catch { }
            }

            return Id;
        }

        /// <summary>
        /// Returns the region's angle in gons rounded to three decimals, or 0 when either name is
        /// empty, no intersection has that name, or the region is absent.
        /// </summary>
        public static double GetAlfa(string IntersectionName, string RegionName)
        {
            if (string.IsNullOrEmpty(IntersectionName) || string.IsNullOrEmpty(RegionName)) { return 0; }
            double Alpha = 0;
            var db = HostApplicationServices.WorkingDatabase;
            var ids = db.GetAllObjectIdsOfType<Intersection>();
            TransactionHelper.Wrap((ta) =>
            {
                foreach (ObjectId<Intersection> i in ids)
                {
                    Intersection inter = (Intersection)ta.GetObject(i, OpenMode.ForRead);
                    if (inter.Name == IntersectionName)
                    {
                        // FirstOrDefault gives null when no region has that name, and the angle
                        // then stays 0.
                        var region = inter.IntersectionRegions.Where(r => r.Name == RegionName).FirstOrDefault();
                        // Break stops the search at the first intersection with the name, so a
                        // later intersection with the same name is never examined.
                        if (region == null) { break; }
                        Alpha = region.Angle;

                        Alpha = ConvertToGon(Alpha);
                        break;
                    }
                } 

               

            });
            return Alpha;
        }
        /// <summary>
        /// 57.29577951308232 is 180/π, and 1.1111111111 is 10/9 cut short; the rounding hides that
        /// cut, e.g. π/2 rad gives 90° then 99.999999999, which rounds to 100.0.
        /// </summary>
        public static double ConvertToGon(double Radian)
        {
            double Degree = 57.29577951308232 * Radian;
            double Gon = 1.1111111111 * Degree;
            return Math.Round(Gon, 3);
        }
        /// <summary>
        /// Chains curves that share exact end points into one lightweight polyline in plane pl. It
        /// removes each used curve from the caller's list, so the list is consumed, and an empty
        /// list throws at cvs[0]. The first curve fixes the start and direction, and each later
        /// pass appends one touching curve at the current end point.
        /// </summary>
        public static Polyline CreatePolylineFromCurves(Transaction ta, BlockTableRecord Brecord, List<Curve> cvs, Autodesk.AutoCAD.Geometry.Plane pl)
        {
            Polyline pl3 = new Polyline();
            var cv = cvs[0];
            // The first curve is always taken start to end, so its bulge is not negated.
            pl3.AddVertexAt(pl3.NumberOfVertices, cv.StartPoint.Convert2d(pl), BulgeFromCurve(cv, false), 0, 0);
            pl3.AddVertexAt(pl3.NumberOfVertices, cv.EndPoint.Convert2d(pl), 0, 0, 0);
            cvs.Remove(cv);
            var pt = cv.EndPoint;
            // Starting one above the count lets the first pass run; after that the loop stops once
            // the list is empty or a pass removes nothing.
            int oldcount = cvs.Count + 1;
            while (cvs.Count > 0 && cvs.Count < oldcount)
            {
                oldcount = cvs.Count;
                foreach (Curve item in cvs)
                {
                    // Point3d equality uses the global tolerance, so ends that are almost equal
                    // still join.
                    if (item.StartPoint == pt || item.EndPoint == pt)
                    {
                        // A curve met at its end point is walked backwards, so its bulge sign is
                        // flipped; the bulge goes on the previous vertex because a bulge belongs
                        // to the segment that starts there.
                        var bulge = BulgeFromCurve(item, (item.EndPoint == pt));
                        pl3.SetBulgeAt(pl3.NumberOfVertices - 1, bulge);

                        if (item.StartPoint == pt)
                        {
                            pt = item.EndPoint;
                        }
                        else
                        {
                            pt = item.StartPoint;
                        }
                        // The vertex is converted into plane coordinates with Convert2d; the whole
                        // polyline is mapped back to world later by PlaneToWorld.
                        pl3.AddVertexAt(pl3.NumberOfVertices, pt.Convert2d(pl), 0, 0, 0);
                        cvs.Remove(item);
                        // Breaking out restarts the scan in the next while pass, which is required
                        // because the list was just changed inside its foreach.
                        break;
                    }
                }
            }
            // True only when the last pass consumed a curve, which means every curve was chained;
            // a single-curve list also passes (0 < 1). A broken chain returns a polyline that was
            // never added to the drawing.
            if (cvs.Count < oldcount)
            {
                pl3.TransformBy(Matrix3d.PlaneToWorld(pl));
                Brecord.AppendEntity(pl3);
                ta.AddNewlyCreatedDBObject(pl3, true);
            }
            return pl3;
        }

        /// <summary>
        /// Gives tan(sweep/4) for an arc and 0 for any other curve. When the start angle exceeds
        /// the end angle, 2π is taken off the start so the sweep stays positive: start 350°, end
        /// 10° gives a1 = -10°, sweep 20°, bulge tan(5°) ≈ 0.0875.
        /// </summary>
        private static double BulgeFromCurve(Curve cv, bool clockwise)
        {
            double bulge = 0;
            Arc arc = cv as Arc;
            if (arc != null)
            {
                double a1 = arc.StartAngle > arc.EndAngle ? arc.StartAngle - 2 * 4 * Math.Atan(1) : arc.StartAngle;
                bulge = System.Math.Tan((arc.EndAngle - a1) / 4);
                if (clockwise)
                {
                    bulge = -bulge;
                }
            }
            return bulge;
        }

         
        /// <summary>
        /// The entities must already be open for write in the caller's transaction; null entries
        /// are skipped.
        /// </summary>
        public static void EraseEntites(List<Autodesk.AutoCAD.DatabaseServices.Entity> Entities)
        {
            
            foreach (Autodesk.AutoCAD.DatabaseServices.Entity i in Entities)
            {
                if (i != null)
                {
                    i.Erase();
                }
            }


        }
        /// <summary>
        /// Opens each non-null id for write in one transaction; the try wraps the whole loop, so an
        /// exception ends it and the ids after that point are not erased.
        /// </summary>
        public static void EraseEntites(List<ObjectId> Entities)
        {
            TransactionHelper.Wrap((ta) =>
            {
                try
                {
                    foreach (ObjectId i in Entities)
                    {
                        if (!i.IsNull)
                        {
                            Autodesk.AutoCAD.DatabaseServices.Entity e = (Autodesk.AutoCAD.DatabaseServices.Entity)ta.GetObject(i, OpenMode.ForWrite);
                            e.Erase();

                        }
                    }
                }
                catch { }
            });


        }


        /// <summary>
        /// Makes both arcs of the circle between the two points. ar1 runs from the end angle to the
        /// start angle and ar2 the other way, because AutoCAD arcs run counterclockwise. The one
        /// whose midpoint lies nearer ClosestPoint is appended. Angles are taken in the XY plane
        /// only, with Z dropped, and a tie picks ar2.
        /// </summary>
        public static Arc CreateArc(Transaction ta, BlockTableRecord Brecord, Point3d StartPoint, Point3d EndPoint, Point3d CentrePoint, double Radius, Point3d ClosestPoint)
        {
            var v1 = new Point2d(CentrePoint.X, CentrePoint.Y).GetVectorTo(new Point2d(StartPoint.X, StartPoint.Y));
            var v2 = new Point2d(CentrePoint.X, CentrePoint.Y).GetVectorTo(new Point2d(EndPoint.X, EndPoint.Y));
            double angle1 = v1.Angle;
            double angle2 = v2.Angle;

            Arc ar1 = new Arc(CentrePoint, Radius, angle2, angle1);
            Arc ar2 = new Arc(CentrePoint, Radius, angle1, angle2);

            var pc1 = ar1.GetPointAtDist(ar1.Length / 2);
            var pc2 = ar2.GetPointAtDist(ar2.Length / 2);
            var l1 = pc1.DistanceTo(ClosestPoint);
            var l2 = pc2.DistanceTo(ClosestPoint);

            Arc ar = new Arc();
            if (l1 < l2)
            {
                ar = ar1;
            }
            else
            {
                ar = ar2;
            }
            Brecord.AppendEntity(ar);
            ta.AddNewlyCreatedDBObject(ar, true);
            return ar;
        }
        /// <summary>
        /// Uses the active document's database. An empty name gives layer 0, and a name not in the
        /// layer table gives the default null id.
        /// </summary>
        public static ObjectId<LayerTableRecord> GetLayerIdByName(string Name)
        {
            ObjectId<LayerTableRecord> ID = new ObjectId<LayerTableRecord>();
            var db = AcApp.DocumentManager.MdiActiveDocument.Database;

            if (string.IsNullOrEmpty(Name))
            {
                return (ObjectId<LayerTableRecord>)db.LayerZero;
            }

            TransactionHelper.Wrap((ta) =>
                {

                    if (db.LayerTableId.IsNull)
                    {
                        return;
                    }

                    var lt = (LayerTable)ta.GetObject(db.LayerTableId, OpenMode.ForRead);

                    if (lt.Has(Name))
                    {
                        ID = (ObjectId<LayerTableRecord>)lt[Name];
                        return;
                    }


                }
                );



            return ID;
        }

        /// <summary>
        /// Chains the curves into a polyline in a plane through the origin with the given normal.
        /// It then creates a feature line from that polyline, named after the polyline's handle
        /// value as a decimal string, applies the optional layer and surface elevations, and erases
        /// the source polyline.
        /// </summary>
        public static ObjectId CreateFeatureLine(Transaction ta, BlockTableRecord record, List<Curve> curves, Vector3d Normal, ObjectId LayerID, ObjectId SurfaceID)
        {
            Autodesk.AutoCAD.Geometry.Plane pl = new Autodesk.AutoCAD.Geometry.Plane(new Autodesk.AutoCAD.Geometry.Point3d(0, 0, 0), Normal);

            var ret = CreatePolylineFromCurves(ta, record, curves, pl);

            var featureline1 = FeatureLine.Create((ret).Handle.Value.ToString(), (ret).ObjectId);
            var PassedFeatureLine1 = (FeatureLine)ta.GetObject(featureline1, OpenMode.ForWrite);


            if (!LayerID.IsNull)
            {
                PassedFeatureLine1.LayerId = LayerID;
            }
            if (!SurfaceID.IsNull)
            {
                PassedFeatureLine1.AssignElevationsFromSurface(SurfaceID, false);
            }

            ret.Erase();
            return PassedFeatureLine1.ObjectId;
        }
        /// <summary>
        /// Both branches build the polyline and feature line the same way. With IsAddNew false and
        /// a non-null OldFeatureLine, SwapIdWith makes the new object take the old id, so existing
        /// references see the new geometry. The id that was the new one then refers to the old
        /// object, which is erased. The returned Id is therefore the old id whenever the swap
        /// succeeds. A failed swap is swallowed and both lines remain.
        /// </summary>
        public static ObjectId CreateFeatureLine(Transaction ta, BlockTableRecord record, List<Curve> curves, Vector3d Normal, ObjectId LayerID, ObjectId SurfaceID, ObjectId OldFeatureLine,bool IsAddNew=true)
        {
            FeatureLine EditedFeatureLine = null;

            Autodesk.AutoCAD.Geometry.Plane pl = new Autodesk.AutoCAD.Geometry.Plane(new Autodesk.AutoCAD.Geometry.Point3d(0, 0, 0), Normal);

           Polyline ret = null;

            if (IsAddNew)
            {
                ret = CreatePolylineFromCurves(ta, record, curves, pl);
                var featureline = FeatureLine.Create((ret).Handle.Value.ToString(), (ret).ObjectId);
                EditedFeatureLine = (FeatureLine)ta.GetObject(featureline, OpenMode.ForWrite);
            }
            else
            {
                ret = CreatePolylineFromCurves(ta, record, curves, pl);
                var featureline = FeatureLine.Create((ret).Handle.Value.ToString(), (ret).ObjectId);
                EditedFeatureLine = (FeatureLine)ta.GetObject(featureline, OpenMode.ForWrite);
           
                if (!OldFeatureLine.IsNull)
                {
                    try
                    {
                        EditedFeatureLine.SwapIdWith(OldFeatureLine, true, true);
                        var fl = (FeatureLine)ta.GetObject(featureline, OpenMode.ForWrite);
                        fl.Erase();
                    }
                    catch { }
                }
              
            }

            
            if (!LayerID.IsNull)
            {
                EditedFeatureLine.LayerId = LayerID;
            }
            if (!SurfaceID.IsNull)
            {
                EditedFeatureLine.AssignElevationsFromSurface(SurfaceID, false);
            }

            // The polyline only served as input to FeatureLine.Create, so it is erased once the
            // feature line exists.
            ret.Erase();
            return EditedFeatureLine.Id;
        }
        /// <summary>
        /// Resolves a handle value such as the one used to name feature lines; false means no
        /// object is created for an unknown handle, and any failure gives ObjectId.Null.
        /// </summary>
        public static ObjectId GetObjectIDFromHandle(Database db, long hanldeValue)
        {
            try
            {
                Handle handle = new Handle(hanldeValue);
                return db.GetObjectId(false, handle, 0);
            }
            catch
            {
                return ObjectId.Null;
            }
        }

        /// <summary>
        /// Returns the curb-return alignment names of the named intersection's regions, in region
        /// order. Regions without a readable alignment are skipped, and an unknown intersection
        /// name yields an empty list because opening the null id throws into the outer catch.
        /// </summary>
        public static List<string> GetCurbAlignmentNames(string IntersectionName)
        {
            List<string> Names = new List<string>();

            TransactionHelper.Wrap((ta) =>
            {
                try
                {
                    ObjectId IntersectionId = GetIntersectionIdByName(ta, IntersectionName);

                    Intersection inter = (Intersection)ta.GetObject(IntersectionId, OpenMode.ForRead);
                    foreach (IntersectionRegion i in inter.IntersectionRegions)
                    {
                        try
                        {
                            Alignment align = (Alignment)ta.GetObject(i.CurbReturnAlignmentId, OpenMode.ForRead);
                            Names.Add(align.Name);

                        }
                        catch { }
                    }
                }
                catch { }
            });
            return Names;
        }
        /// <summary>
        /// Sets the driving direction to the opposite value and then back, so the final value is
        /// unchanged while the property is still written twice on the open intersection.
        /// </summary>
        public static void UpdateIntersection(ObjectId intersectionID)
        {
            TransactionHelper.Wrap((ta) =>
            {
                var inter = (Intersection)ta.GetObject(intersectionID, OpenMode.ForWrite);

                if (inter.RoadwayDrivingDirection == DrivingDirectionType.Left)
                {
                  

                    inter.RoadwayDrivingDirection = DrivingDirectionType.Right;
                    inter.RoadwayDrivingDirection = DrivingDirectionType.Left;
                }
                else
                {
                    inter.RoadwayDrivingDirection = DrivingDirectionType.Left;
                    inter.RoadwayDrivingDirection = DrivingDirectionType.Right;
                }
            });
        }


        /// <summary>
        /// Prompts for a feature line (subclasses allowed by the true flag) and reads settings from
        /// its extension dictionary. The flag passed to GetSettings is true for a small drop and
        /// false for a big drop. A cancelled prompt, or a line that is neither, returns null.
        /// </summary>
        public static Intersections.Model.Settings.IntersectionSettings PickDropOrTriangle()
        {
            Intersections.Model.Settings.IntersectionSettings settings = null;     
            var ed = AcApp.DocumentManager.MdiActiveDocument.Editor;


             PromptEntityOptions peo = new PromptEntityOptions(Properties.Resources.PickDropMessage);
           
            peo.SetRejectMessage(Properties.Resources.NoDropTriMessage);
            peo.AddAllowedClass(typeof(FeatureLine), true);
            PromptEntityResult res = ed.GetEntity(peo);
            
            if (res.Status == PromptStatus.OK)
            {
                TransactionHelper.Wrap((ta) =>
                {
                    if (ExtensionDictionaryHelper.IsSmallDrop(res.ObjectId, ta))
                    {
                        settings = ExtensionDictionaryHelper.GetSettings(res.ObjectId, true);
                    }
                    else if (ExtensionDictionaryHelper.IsBigDrop(res.ObjectId, ta))
                    {
                        settings = ExtensionDictionaryHelper.GetSettings(res.ObjectId, false);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.NoDropTriMessage);
                        // This return only leaves the lambda; settings stays null and is returned
                        // below.
                        return;
                    }
                });

            }
            return settings;
         

        }
 

    }
    /// <summary>
    /// Holds three corner points exactly as given, with no ordering or validity check.
    /// </summary>
    public class TTriangle
    {
        public Point3d V1 { get; set; }
        public Point3d V2 { get; set; }
        public Point3d V3 { get; set; }
        public TTriangle( Point3d v1,  Point3d v2,  Point3d v3)
        {
            V1 = v1;
            V2 = v2;
            V3 = v3;
        }
    }
 


}
