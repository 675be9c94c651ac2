/*
 * Reads Civil 3D alignments from the working drawing into export objects, and writes OKSTRA axis
 * elements and design speeds back onto alignments; it also lists style names. On export,
 * GetAlignments opens each non-empty alignment and fills an ExportableAlignment from
 * GetAlignmentGeometry, ProfileHelper and GetDesignSpeed. Radii are signed positive for clockwise
 * and negative otherwise, and directions pass through GetOkstraRichtung. On import,
 * AddAlignmentEntities or AddAlignmentEntitiesNew chain lines, arcs and spirals onto an alignment
 * opened for write, each attached after the previous successful entity, and AddSpiralFirst then
 * places spirals left unattached. GetPIPoint and GetIntersectionPoint supply the tangent
 * intersection point for fixed spirals.
 */
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.Settings;
using Exception = System.Exception;
using ObjectId = Autodesk.AutoCAD.DatabaseServices.ObjectId;
using Autodesk.Civil;
using Line = Autodesk.AutoCAD.DatabaseServices.Line;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.Export;
using Autodesk.AutoCAD.GraphicsInterface;
using Intersect = Autodesk.AutoCAD.DatabaseServices.Intersect;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using System.Text.Json;
using Oklabi.NET;
using System.Collections;

namespace OKSTRA.Model.CivilHelper
{
    /// <summary>
    /// All members are static and the class holds no fields, so calls share data only through the
    /// Civil 3D objects and transactions passed to them.
    /// </summary>
    public class AlignmentHelper
	{
        /// <summary>
        /// Collects every alignment of the working database into export objects, sorted by Name.
        /// All reads happen inside one TransactionHelper.Wrap call, so the alignment objects are
        /// only touched while that transaction is open.
        /// </summary>
        public static List<ExportableAlignment> GetAlignments(CivilDocument civilDoc)
        {
            List<ExportableAlignment> ListofAlignment = new List<ExportableAlignment>();
            TransactionHelper.Wrap((ta) =>
            {
                foreach (var AlignmentID in HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Alignment>())
                {
                    var CurrentAlignment = (Alignment)ta.GetObject(AlignmentID, OpenMode.ForRead);

                    // Alignments without any entity are left out entirely, so they produce no
                    // export object and no profile lookup.
                    if (CurrentAlignment.Entities.Count == 0)
                        continue;
                    // Profiles are read through the same transaction ta, so
                    // ProfileHelper.Getprofiles runs while the alignment is still open.
                    ExportableAlignment ExportableAlignment = new ExportableAlignment(AlignmentID)
                    {
                        Name = CurrentAlignment.Name,
                        Description = CurrentAlignment.Description,
                        C3DType = CurrentAlignment.AlignmentType,
                        Geometry = GetAlignmentGeometry(CurrentAlignment),
                        Profiles = ProfileHelper.Getprofiles(ta, CurrentAlignment.GetProfileIds()),
                        DesignSpeed = GetDesignSpeed(CurrentAlignment)
                    };
                    ListofAlignment.Add(ExportableAlignment);
                }
            });
            // OrderBy is stable, so alignments sharing a name keep the database enumeration order.
            return ListofAlignment.OrderBy(a => a.Name).ToList();
        }

        /// <summary>
        /// Flattens the alignment into one list of OkstraAlignmentEntity records: first the
        /// directly held entities, then the sub-entities, all merged and sorted by StartStation.
        /// Points are dropped to Z = 0, and radii are signed so that clockwise curves are positive
        /// and counterclockwise ones negative, with 0 for a straight line or an infinite spiral
        /// end.
        /// </summary>
        private static GeometryInfo GetAlignmentGeometry(Alignment alignment)
        {
            List<OkstraAlignmentEntity> AlignmentEntities = new List<OkstraAlignmentEntity>();
            foreach (AlignmentEntity Entity in alignment.Entities)
            {
                // Only line, arc and spiral entity types are matched here; any other type adds
                // nothing in this pass.
                if (Entity.EntityType == AlignmentEntityType.Line)
                {
                    AlignmentLine line = (AlignmentLine)Entity;
                    OkstraAlignmentEntity OkstraEntity = new OkstraAlignmentEntity()
                    {
                        Type = OkstraAlignmentEntityType.Gerade,
                        length = line.Length,
                        StartDirection = GetOkstraRichtung(line.Direction),
                        StartRadius = 0,
                        EndRadius = 0,
                        StartPoint = new Point3d(line.StartPoint.X, line.StartPoint.Y, 0),
                        EndPoint = new Point3d(line.EndPoint.X, line.EndPoint.Y, 0),
                    };
                    // Add sits after the StartStation read inside the try, so an entity whose
                    // station cannot be read is dropped rather than added without a station.
                    try
                    {
                        OkstraEntity.StartStation = line.StartStation;
                        AlignmentEntities.Add(OkstraEntity);
                    }
                    catch
                    {

                    }
                }
                else if (Entity.EntityType == AlignmentEntityType.Arc)
                {
                    AlignmentArc arc = (AlignmentArc)Entity;
                    // Example: a clockwise arc of radius 250 gets StartRadius = EndRadius = 250, a
                    // counterclockwise one -250. The import methods reverse this rule by treating
                    // a negative Radius_zu_Beginn as counterclockwise.
                    OkstraAlignmentEntity OkstraEntity = new OkstraAlignmentEntity()
                    {
                        Type = OkstraAlignmentEntityType.Kreisbogen,
                        length = arc.Length,
                        StartDirection = GetOkstraRichtung(arc.StartDirection),
                        StartRadius = arc.Clockwise ? arc.Radius : -arc.Radius,
                        EndRadius = arc.Clockwise ? arc.Radius : -arc.Radius,
                        StartPoint = new Point3d(arc.StartPoint.X, arc.StartPoint.Y, 0),
                        EndPoint = new Point3d(arc.EndPoint.X, arc.EndPoint.Y, 0),
                    };
                    try
                    {
                        OkstraEntity.StartStation = arc.StartStation;
                        AlignmentEntities.Add(OkstraEntity);
                    }
                    catch
                    {

                    }


                }
                else if (Entity.EntityType == AlignmentEntityType.Spiral)
                {
                    // StartRadius and EndRadius are left out of the initializer and set after the
                    // sign handling below.
                    AlignmentSpiral spiral = (AlignmentSpiral)Entity;
                    OkstraAlignmentEntity OkstraEntity = new OkstraAlignmentEntity()
                    {
                        Type = OkstraAlignmentEntityType.Klothoide,
                        length = spiral.Length,
                        StartDirection = GetOkstraRichtung(spiral.StartDirection)
                    ,
                        StartPoint = new Point3d(spiral.StartPoint.X, spiral.StartPoint.Y, 0),
                        EndPoint = new Point3d(spiral.EndPoint.X, spiral.EndPoint.Y, 0),
                        Parameter = spiral.A,
                    };

                    // An infinite radius marks a straight end of the spiral and is written as 0.
                    // Example: a spiral from a tangent into a 300 radius curve has RadiusIn
                    // infinite and RadiusOut 300, giving startR 0 and endR 300 before the
                    // direction check.
                    double startR = 0;
                    if (!double.IsInfinity(spiral.RadiusIn))
                    {
                        startR = spiral.RadiusIn;
                    }
                    double endR = 0;
                    if (!double.IsInfinity(spiral.RadiusOut))
                    {
                        endR = spiral.RadiusOut;
                    }
                    // If reading Direction throws, the catch leaves both radii with their positive
                    // signs.
                    try
                    {
                        // A left spiral flips both radii, so a left-hand spiral is written with
                        // negative radii. This matches the arc rule above, where clockwise stays
                        // positive.
                        if (spiral.Direction.Equals(SpiralDirectionType.DirectionLeft))
                        {
                            startR = -startR;
                            endR = -endR;
                        }
                    }
                    catch
                    {

                    }
                    OkstraEntity.StartRadius = startR;
                    OkstraEntity.EndRadius = endR;

                    try
                    {
                        OkstraEntity.StartStation = spiral.StartStation;
                        AlignmentEntities.Add(OkstraEntity);
                    }
                    catch
                    {

                    }
                }



            }
            // The sub-entity pass repeats the same three conversions on alignment.GetSubEntities()
            // and appends to the same list; a failure anywhere in the enumeration ends this pass
            // but keeps what was already added.
            try
            {
                //Sub Entitities
                foreach (var entity in alignment.GetSubEntities())
                {

                    if (entity.SubEntityType == AlignmentSubEntityType.Line)
                    {
                        AlignmentSubEntityLine line = (AlignmentSubEntityLine)entity;
                        OkstraAlignmentEntity OkstraEntity = new OkstraAlignmentEntity()
                        {
                            Type = OkstraAlignmentEntityType.Gerade,
                            length = line.Length,
                            StartDirection = GetOkstraRichtung(line.Direction),
                            StartRadius = 0,
                            EndRadius = 0,
                            StartPoint = new Point3d(line.StartPoint.X, line.StartPoint.Y, 0),
                            EndPoint = new Point3d(line.EndPoint.X, line.EndPoint.Y, 0),
                        };
                        try
                        {
                            OkstraEntity.StartStation = line.StartStation;
                            AlignmentEntities.Add(OkstraEntity);
                        }
                        catch
                        {

                        }
                    }
                    else if (entity.SubEntityType == AlignmentSubEntityType.Arc)
                    {
                        AlignmentSubEntityArc arc = (AlignmentSubEntityArc)entity;
                        OkstraAlignmentEntity OkstraEntity = new OkstraAlignmentEntity()
                        {
                            Type = OkstraAlignmentEntityType.Kreisbogen,
                            length = arc.Length,
                            StartDirection = GetOkstraRichtung(arc.StartDirection),
                            StartRadius = arc.Clockwise ? arc.Radius : -arc.Radius,
                            EndRadius = arc.Clockwise ? arc.Radius : -arc.Radius,
                            StartPoint = new Point3d(arc.StartPoint.X, arc.StartPoint.Y, 0),
                            EndPoint = new Point3d(arc.EndPoint.X, arc.EndPoint.Y, 0),
                        };
                        try
                        {
                            OkstraEntity.StartStation = arc.StartStation;
                            AlignmentEntities.Add(OkstraEntity);
                        }
                        catch
                        {

                        }
                    }
                    else if (entity.SubEntityType == AlignmentSubEntityType.Spiral)
                    {
                        AlignmentSubEntitySpiral spiral = (AlignmentSubEntitySpiral)entity;
                        OkstraAlignmentEntity OkstraEntity = new OkstraAlignmentEntity()
                        {
                            Type = OkstraAlignmentEntityType.Klothoide,
                            length = spiral.Length,
                            StartDirection = GetOkstraRichtung(spiral.StartDirection),
                            StartPoint = new Point3d(spiral.StartPoint.X, spiral.StartPoint.Y, 0),
                            EndPoint = new Point3d(spiral.EndPoint.X, spiral.EndPoint.Y, 0),
                            Parameter = spiral.A,
                        };

                        // Same radius rule as the top-level spiral: infinite ends become 0 and a
                        // left-hand spiral flips both signs.
                        double startR = 0;
                        if (!double.IsInfinity(spiral.RadiusIn))
                        {
                            startR = spiral.RadiusIn;
                        }
                        double endR = 0;
                        if (!double.IsInfinity(spiral.RadiusOut))
                        {
                            endR = spiral.RadiusOut;
                        }
                        try
                        {
                            if (spiral.Direction.Equals(SpiralDirectionType.DirectionLeft))
                            {
                                startR = -startR;
                                endR = -endR;
                            }
                        }
                        catch
                        {

                        }
                        OkstraEntity.StartRadius = startR;
                        OkstraEntity.EndRadius = endR;

                        try
                        {
                            OkstraEntity.StartStation = spiral.StartStation;
                            AlignmentEntities.Add(OkstraEntity);
                        }
                        catch
                        {

                        }

                    }

                }
            }
            catch
			{

			}
            // Sorting by StartStation interleaves entities from both passes into station order;
            // OrderBy is stable, so entries with equal stations keep the order in which they were
            // added.
            return new GeometryInfo() { AlignmentEntities = AlignmentEntities.OrderBy(s => s.StartStation).ToList() };
        }

        /// <summary>
        /// Turns an angle measured counterclockwise from the x axis into one measured clockwise
        /// from the y axis, in radians, by computing π/2 minus the input. Examples: 0 (along +x)
        /// gives π/2; π/2 (along +y) gives 0; π gives -π/2, which the wrap raises to 3π/2.
        /// </summary>
        public static double GetOkstraRichtung(double radians)
        {
            double RadiansLocal = (Math.PI / 2) - radians;
            // Only one correction of 2π is applied, so the result lands in [0, 2π) only for inputs
            // above -7π/2 and up to 5π/2; for example 5π/2 gives -2π, then 0.
            if (RadiansLocal >= 2 * Math.PI)
            {
                RadiansLocal = RadiansLocal - 2 * Math.PI;
            }
            else if (RadiansLocal < 0)
            {
                RadiansLocal = RadiansLocal + 2 * Math.PI;
            }
            return RadiansLocal;
        }

        /// <summary>
        /// Maps each design speed station to its speed value. Dictionary.Add throws
        /// ArgumentException on a repeated station, and nothing here catches it.
        /// </summary>
        public static Dictionary<double, double> GetDesignSpeed(Alignment alignment)
        {
            Dictionary<double, double> DesignSpeedWerte = new Dictionary<double, double>();
            foreach (var DesignSpeed in alignment.DesignSpeeds)
            {
                DesignSpeedWerte.Add(DesignSpeed.Station, DesignSpeed.Value);
            }
            return DesignSpeedWerte;
            
        }
        /// <summary>
        /// Writes the speed entries of a Geschwindigkeitsband onto the alignment inside the
        /// caller's transaction, which must allow opening the alignment for write. A null band
        /// returns before the alignment is opened.
        /// </summary>
        public static void AddDesignSpeed(Transaction ta, ObjectId AlignmentID, Oklabi.NET.Wrapper.Geschwindigkeitsband geschwindigkeitsband)
        {
            if (geschwindigkeitsband == null)
            {
                return;
            }
            var alignment = (Alignment)ta.GetObject(AlignmentID, OpenMode.ForWrite);
            foreach (var eintrag in geschwindigkeitsband.hat_V_Koor)
            {
                // Each entry is added on its own; one that DesignSpeeds.Add rejects is skipped and
                // the remaining entries are still written.
                try
                {
                    alignment.DesignSpeeds.Add(eintrag.Station, eintrag.Geschwindigkeit);
                }
                catch
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// Maps each alignment name to its ObjectId. Two alignments with the same name make
        /// Dictionary.Add throw ArgumentException inside the wrapped transaction.
        /// </summary>
        public static Dictionary<string,ObjectId> GetAllAlignmentNames()
        {
            Dictionary<string, ObjectId> ListofAlignment = new Dictionary<string, ObjectId>();
            TransactionHelper.Wrap((ta) =>
            {
                foreach (var AlignmentID in HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Alignment>())
                {
                   Alignment CurrentAlignment = (Alignment)ta.GetObject(AlignmentID, OpenMode.ForRead);
                    ListofAlignment.Add(CurrentAlignment.Name, AlignmentID);
                }
            });
            return ListofAlignment;
        }
        /// <summary>
        /// Lists alignment style ids with their names. The catch around the loop means a failure
        /// stops the listing but keeps the styles read so far. The result is rebuilt with its
        /// entries inserted in name order.
        /// </summary>
        public static Dictionary<ObjectId,string> GetAlignmentStyles(CivilDocument doc)
        {
            Dictionary<ObjectId, string> Names =  new Dictionary<ObjectId, string>();
            TransactionHelper.Wrap(ta =>
            {
                try
                {
                    foreach (var style in doc.Styles.AlignmentStyles)
                    {
                        Autodesk.Civil.DatabaseServices.Styles.AlignmentStyle AlignmentStyle = (Autodesk.Civil.DatabaseServices.Styles.AlignmentStyle)ta.GetObject(style, OpenMode.ForRead);
                        Names.Add(style, AlignmentStyle.Name);
                    }
                }
                catch
                {

                }
            });
            return Names.OrderBy(x=>x.Value).ToDictionary(x=>x.Key,x=>x.Value);
        }
        /// <summary>
        /// Same pattern as GetAlignmentStyles, applied to alignment label set styles.
        /// </summary>
        public static Dictionary<ObjectId, string> GetAlignmentlabelStyles(CivilDocument doc)
        {
            Dictionary<ObjectId, string> Names = new Dictionary<ObjectId, string>();
            TransactionHelper.Wrap(ta =>
            {
                try
                {
                    foreach (var style in doc.Styles.LabelSetStyles.AlignmentLabelSetStyles)
                    {
                        Autodesk.Civil.DatabaseServices.Styles.AlignmentLabelSetStyle Style = (Autodesk.Civil.DatabaseServices.Styles.AlignmentLabelSetStyle)ta.GetObject(style, OpenMode.ForRead);
                        Names.Add(style, Style.Name);
                    }
                }
                catch
                {

                }
            });
            return Names.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// Maps an OKSTRA axis type key to a German Civil 3D alignment type group. Keys are
        /// compared as exact strings, so "01" or " 1" fall to the default; null also reaches the
        /// default, Mittellinienachsen, the same group as keys 1 to 3.
        /// </summary>
        public static AlignmentTypeGerman GetC3DAlignmentType(string OkstraKey)
        {
            switch (OkstraKey)
            {
               
                case "1":
                case "2":
                case "3":
                    return AlignmentTypeGerman.Mittellinienachsen;
                case "8":
                    return AlignmentTypeGerman.Achsparallelen;
                case "11":
                case "12":
                case "7":
                    return AlignmentTypeGerman.Randachsen;
                case "10":
                case "14":
                case "15":
                case "4":
                case "5":
                case "6":
                case "9":
                    return AlignmentTypeGerman.VerschiedeneAchsen;
                case "13":
                    return AlignmentTypeGerman.Gleisachsen;
                default:
                    return AlignmentTypeGerman.Mittellinienachsen;
            }
        }
        /// <summary>
        /// Same pattern as GetAlignmentStyles, applied to profile styles.
        /// </summary>
        public static Dictionary<ObjectId, string> GetProfileStyles(CivilDocument doc)
        {
            Dictionary<ObjectId, string> Names = new Dictionary<ObjectId, string>();
            TransactionHelper.Wrap(ta =>
            {
                try
                {
                    foreach (var style in doc.Styles.ProfileStyles)
                    {
                        Autodesk.Civil.DatabaseServices.Styles.ProfileStyle Style = (Autodesk.Civil.DatabaseServices.Styles.ProfileStyle)ta.GetObject(style, OpenMode.ForRead);
                        Names.Add(style, Style.Name);
                    }
                }
                catch
                {

                }
            });
            return Names.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
        }
        /// <summary>
        /// Rebuilds alignment geometry from OKSTRA axis elements inside the caller's transaction,
        /// in the enumeration order of the HashSet. Elementtyp 1 becomes a fixed line, 2 a fixed
        /// arc and 12 a clothoid; other types are not handled. Each new entity is attached after
        /// tempEntity, the last one added successfully, so a failed element leaves the chain
        /// anchored on its predecessor. Spirals that were not attached are handed to AddSpiralFirst
        /// at the end.
        /// </summary>
        public static void AddAlignmentEntities(Transaction ta, ObjectId AlignmentID, HashSet<Oklabi.NET.Wrapper.Achselement> OkstraEntites)
        {
            var alignment = (Alignment)ta.GetObject(AlignmentID, OpenMode.ForWrite);
            // Each element is wrapped in an EntityHelper so its IsAdded flag can be read later by
            // AddSpiralFirst.
            var entityHelpers = OkstraEntites.Select(c=>new EntityHelper(c)).ToList();
            AlignmentEntity tempEntity = null;
            foreach (var entityHelper in entityHelpers)
            {
                try
                {
                    // A point conversion failure is caught by the outer catch, so that element is
                    // skipped with IsAdded still false.
                    var StartPoint = GeometryConverter.ConvertPoint(entityHelper.OkEntity.beginnt_bei_Achshauptpunkt.Punktgeometrie);
                    var Endpoint = GeometryConverter.ConvertPoint(entityHelper.OkEntity.endet_bei_Achshauptpunkt.Punktgeometrie);
                    if (entityHelper.OkEntity.Elementtyp == "1")
                    {
                        try
                        {
                            // The first entity uses the overload without a predecessor; later ones
                            // attach after tempEntity.
                            if (alignment.Entities.Count == 0)
                            {
                                tempEntity = alignment.Entities.AddFixedLine(StartPoint, Endpoint);
                            }
                            else
                            {
                                tempEntity = alignment.Entities.AddFixedLine(tempEntity.EntityId, StartPoint, Endpoint);
                            }
                            // The line counts as added only when an add call succeeded.
                            entityHelper.IsAdded = true;
                        }
                        catch
                        {
                            
                        }
                    }
                    else if (entityHelper.OkEntity.Elementtyp == "2")
                    {
                        // A Radius_zu_Beginn of zero or above means clockwise, matching the export
                        // sign rule, and the absolute value is passed as the radius. Example: -400
                        // gives a counterclockwise arc of radius 400. A failed arc is caught by
                        // the outer catch and stays unadded.
                        var clockwise = !(entityHelper.OkEntity.Radius_zu_Beginn < 0);

                        if (alignment.Entities.Count == 0)
                        {
                            tempEntity = alignment.Entities.AddFixedCurve(StartPoint, Endpoint, Math.Abs(entityHelper.OkEntity.Radius_zu_Beginn), clockwise);
                        }
                        else
                        {
                            tempEntity = alignment.Entities.AddFixedCurve(tempEntity.EntityId, StartPoint, Endpoint, Math.Abs(entityHelper.OkEntity.Radius_zu_Beginn), clockwise, false);
                        }
                        entityHelper.IsAdded = true;
                    }
                    else if (entityHelper.OkEntity.Elementtyp == "12")
                    {
                        //Spiral
                        bool clockw = entityHelper.OkEntity.Radius_zu_Beginn < 0 || entityHelper.OkEntity.Radius_am_Ende < 0 ? false : true;
                        // A spiral counts as clockwise only when neither radius is negative. Radii
                        // within 0.01 of zero become positive infinity, the straight end of the
                        // clothoid. Example: Radius_zu_Beginn 0 and Radius_am_Ende -250 give
                        // clockw false, s1Local infinity and s2Local 250.
                        double s1Local = (Math.Abs(entityHelper.OkEntity.Radius_zu_Beginn) <= 0.01) ? double.PositiveInfinity : Math.Abs(entityHelper.OkEntity.Radius_zu_Beginn);
                        double s2Local = (Math.Abs(entityHelper.OkEntity.Radius_am_Ende) <= 0.01) ? double.PositiveInfinity : Math.Abs(entityHelper.OkEntity.Radius_am_Ende);

                        // A spiral is only placed here when the alignment already holds entities;
                        // a leading spiral stays unadded for AddSpiralFirst.
                        if (alignment.Entities.Count != 0)
                        {
                            try
                            {
                                // The float spiral is tried first from the previous entity with
                                // only the end radius and length; if it throws, a fixed spiral
                                // with both radii is tried instead.
                                tempEntity = alignment.Entities.AddFloatSpiral(tempEntity.EntityId, s2Local, entityHelper.OkEntity.Laenge, clockw, SpiralType.Clothoid);
                            }
                            catch
                            {
                                try
                                {

                                    tempEntity = alignment.Entities.AddFixedSpiral(tempEntity.EntityId, s1Local, s2Local, entityHelper.OkEntity.Laenge, SpiralType.Clothoid);
                                }
                                catch
                                {

                                }

                            }

                            // Marking it here keeps AddSpiralFirst from placing this spiral again.
                            entityHelper.IsAdded = true;


                        }
                    }
                }
                catch
                {

                }

            }
            // Runs once after every element has been tried, so it sees the final IsAdded flags.
            AddSpiralFirst(entityHelpers, alignment);
        }
        /// <summary>
        /// Works like AddAlignmentEntities but reads each element together with the one after it in
        /// HashSet enumeration order. A spiral with a successor is placed as a fixed spiral through
        /// its start point and a PI point built from its own Richtung and the successor's Richtung;
        /// only a final spiral falls back to the float and fixed spiral attempts.
        /// </summary>
        public static void AddAlignmentEntitiesNew(Transaction ta, ObjectId AlignmentID, HashSet<Oklabi.NET.Wrapper.Achselement> OkstraEntites)
        {
            var alignment = (Alignment)ta.GetObject(AlignmentID, OpenMode.ForWrite);
            var entityHelpers = OkstraEntites.Select(c => new EntityHelper(c)).ToList();
            AlignmentEntity tempEntity = null;
            for (int i = 0; i <= entityHelpers.Count - 1; i++)
            {
                // Nextelement stays null for the last element, which routes a final spiral to the
                // fallback branch.
                EntityHelper? Nextelement = null;
                if (i != entityHelpers.Count - 1)
                {
                    Nextelement = entityHelpers[i + 1];
                }
                EntityHelper entityHelper = entityHelpers[i];
                try
                {
                    var StartPoint = GeometryConverter.ConvertPoint(entityHelper.OkEntity.beginnt_bei_Achshauptpunkt.Punktgeometrie);
                    var Endpoint = GeometryConverter.ConvertPoint(entityHelper.OkEntity.endet_bei_Achshauptpunkt.Punktgeometrie);
                    if (entityHelper.OkEntity.Elementtyp == "1")
                    {
                        try
                        {
                            if (alignment.Entities.Count == 0)
                            {
                                tempEntity = alignment.Entities.AddFixedLine(StartPoint, Endpoint);
                            }
                            else
                            {
                                tempEntity = alignment.Entities.AddFixedLine(tempEntity.EntityId, StartPoint, Endpoint);
                            }
                            entityHelper.IsAdded = true;
                        }
                        catch
                        {

                        }
                    }
                    else if (entityHelper.OkEntity.Elementtyp == "2")
                    {
                        // Same arc rule as in AddAlignmentEntities: a non-negative start radius
                        // means clockwise and the absolute value is used.
                        var clockwise = !(entityHelper.OkEntity.Radius_zu_Beginn < 0);

                        if (alignment.Entities.Count == 0)
                        {
                            tempEntity = alignment.Entities.AddFixedCurve(StartPoint, Endpoint, Math.Abs(entityHelper.OkEntity.Radius_zu_Beginn), clockwise);
                        }
                        else
                        {
                            tempEntity = alignment.Entities.AddFixedCurve(tempEntity.EntityId, StartPoint, Endpoint, Math.Abs(entityHelper.OkEntity.Radius_zu_Beginn), clockwise, false);
                        }
                        entityHelper.IsAdded = true;
                    }
                    else if (entityHelper.OkEntity.Elementtyp == "12")
                    {
                        //Spiral
                        bool clockw = entityHelper.OkEntity.Radius_zu_Beginn < 0 || entityHelper.OkEntity.Radius_am_Ende < 0 ? false : true;
                        // As in AddAlignmentEntities, radii within 0.01 of zero become positive
                        // infinity; GetPIPoint then uses a construction half-length of 100 for
                        // such an end.
                        double s1Local = (Math.Abs(entityHelper.OkEntity.Radius_zu_Beginn) <= 0.01) ? double.PositiveInfinity : Math.Abs(entityHelper.OkEntity.Radius_zu_Beginn);
                        double s2Local = (Math.Abs(entityHelper.OkEntity.Radius_am_Ende) <= 0.01) ? double.PositiveInfinity : Math.Abs(entityHelper.OkEntity.Radius_am_Ende);
                        // This branch does not check for a predecessor: when tempEntity is still
                        // null, reading EntityId throws, the outer catch swallows it and the
                        // spiral stays unadded, so AddSpiralFirst places it later.
                        if (Nextelement is not null)
                        {
                            var startAngle = entityHelper.OkEntity.Richtung;
                            var endAngle = Nextelement.OkEntity.Richtung;
                            // Example: start (0,0) with direction 0 and end (10,10) with a
                            // successor direction of π/2 give tangent lines y = 0 and x = 10, so
                            // the PI point is (10,0).
                            var PIPoint = GetPIPoint(StartPoint, startAngle, s1Local, Endpoint, endAngle, s2Local);
                            tempEntity = alignment.Entities.AddFixedSpiral(tempEntity.EntityId, StartPoint, PIPoint, s1Local, s2Local, entityHelper.OkEntity.Laenge, clockw, SpiralType.Clothoid);
                            entityHelper.IsAdded = true;
                        }
                        else if (alignment.Entities.Count != 0)
                        {
                            
                            try
                            {
                                tempEntity = alignment.Entities.AddFloatSpiral(tempEntity.EntityId, s2Local, entityHelper.OkEntity.Laenge, clockw, SpiralType.Clothoid);
                            }
                            catch
                            {
                                try
                                {
                                   
                                    tempEntity = alignment.Entities.AddFixedSpiral(tempEntity.EntityId, s1Local, s2Local, entityHelper.OkEntity.Laenge, SpiralType.Clothoid);
                                }
                                catch
                                {

                                }

                            }

                            entityHelper.IsAdded = true;

                           
                        }
                    }
                }
                catch
                {
                }
            }

            AddSpiralFirst(entityHelpers, alignment);
        }
        /// <summary>
        /// Places every spiral left unadded by the main loops, walking the list backwards. The
        /// first spiral placed passes the literal 1 as its entity id argument; each later one
        /// passes the EntityId of the spiral placed just before it, which follows it in list order.
        /// Only the start radius is used, and exceptions are not caught here, so they reach the
        /// caller of the add method.
        /// </summary>
        static void AddSpiralFirst(IEnumerable<EntityHelper> entityHelpers, Alignment alignment)
        {
            // Returns at once when every element is marked added, leaving the alignment unchanged.
            if (!entityHelpers.Any(e=>!e.IsAdded))
            { 
                return;
            }
           int tempEntityId = 0;
            var tempAdded = true;
            // The parameter is IEnumerable, so Reverse here is the LINQ method returning a
            // reversed sequence rather than List.Reverse, which reverses in place and returns
            // nothing.
            foreach (var spiral in entityHelpers.Reverse())
            {
                // Only spirals are placed here. A line or arc whose add failed in the main loops
                // stays unadded and is not placed again.
                if (spiral.IsAdded || spiral.OkEntity.Elementtyp != "12")
                { 
                    continue;
                }
                var clockw = !(spiral.OkEntity.Radius_zu_Beginn < 0 || spiral.OkEntity.Radius_am_Ende < 0);
                var s1Local = Math.Abs(spiral.OkEntity.Radius_zu_Beginn) <= 0.01 ? double.PositiveInfinity : Math.Abs(spiral.OkEntity.Radius_zu_Beginn);
                AlignmentSpiral alignmentSpiral;
                if (tempAdded)
                {
                    alignmentSpiral = alignment.Entities.AddFloatSpiral(s1Local, spiral.OkEntity.Laenge, 1, clockw, SpiralType.Clothoid);
                }
                else
                {
                    alignmentSpiral = alignment.Entities.AddFloatSpiral(s1Local, spiral.OkEntity.Laenge, tempEntityId, clockw, SpiralType.Clothoid);
                }
                tempEntityId = alignmentSpiral.EntityId;
                // The reference point moves to the start of each spiral placed, so after the loop
                // it sits at the start of the last one placed, which is the earliest unadded
                // spiral in list order.
                alignment.ReferencePoint = new Point2d(alignmentSpiral.StartPoint.X, alignmentSpiral.StartPoint.Y);
                tempAdded = false;
            }

        }

        /// <summary>
        /// Returns the intersection of two construction lines, one through StartPoint along
        /// StartAngle and one through EndPoint along EndAngle, with angles turned counterclockwise
        /// from the x axis about Z. The radii only set the half-length of each line, an infinite
        /// radius becoming 100; since the intersection extends both lines, any nonzero length gives
        /// the same point. Parallel directions yield no intersection, and GetIntersectionPoint then
        /// returns the origin.
        /// </summary>
        public static Point3d GetPIPoint(Point3d StartPoint, double StartAngle, double StartRadius, Point3d EndPoint, double EndAngle, double EndRadius)
        {
            var a = double.IsInfinity(StartRadius) ? 100 : StartRadius;
            var b = double.IsInfinity(EndRadius) ? 100 : EndRadius;
            Vector3d startAngle = Vector3d.XAxis;
            startAngle = startAngle.RotateBy(StartAngle, Vector3d.ZAxis);

            // The forward and backward vectors reach a units each way along the start direction,
            // giving a line of length 2a centred on StartPoint.
            Vector3d vDir1 = startAngle.MultiplyBy(a);
            startAngle = Vector3d.XAxis;
            startAngle = startAngle.RotateBy(StartAngle, Vector3d.ZAxis);
            Vector3d vDir2 = startAngle.MultiplyBy(-a);
            Point3d pt1 = StartPoint.Add(vDir1);
            Point3d pt2 = StartPoint.Add(vDir2);



            Line TargetLine1 = new Line(pt1, pt2);


            Vector3d endAngle = Vector3d.XAxis;
            endAngle = endAngle.RotateBy(EndAngle, Vector3d.ZAxis);

            Vector3d detVector1 = endAngle.MultiplyBy(b);

            endAngle = Vector3d.XAxis;
            endAngle = endAngle.RotateBy(EndAngle, Vector3d.ZAxis);
            Vector3d detVector2 = endAngle.MultiplyBy(-b);
            Point3d ptz1 = EndPoint.Add(detVector1);
            Point3d ptz2 = EndPoint.Add(detVector2);
            Line TargetLine2 = new Line(ptz1, ptz2);
            // StartPoint serves as the comparison point, though two straight lines meet in at most
            // one point.
            return GetIntersectionPoint(TargetLine2, TargetLine1, StartPoint);
           


        }
        /// <summary>
        /// Intersects E1 with E2 with both extended and returns the intersection closest to
        /// PointToCompare, or the farthest when IsCloseTo is false. With no intersection, Min or
        /// Max on the empty list throws InvalidOperationException and the catch returns
        /// Point3d.Origin, the same value a real intersection at the origin would give.
        /// </summary>
        public static Autodesk.AutoCAD.Geometry.Point3d GetIntersectionPoint(Autodesk.AutoCAD.DatabaseServices.Entity E1, Autodesk.AutoCAD.DatabaseServices.Entity E2, Point3d PointToCompare, bool IsCloseTo = true)
        {
            try
            {
                double Distance = 0;
                var intersectionPoints = new Point3dCollection();
                E1.IntersectWith(E2, Intersect.ExtendBoth, intersectionPoints, IntPtr.Zero, IntPtr.Zero);
                var intersecPoints = new List<Point3d>();
                foreach (var point in intersectionPoints)
                {
                    intersecPoints.Add((Point3d)point);
                }
                if (IsCloseTo)
                {
                    Distance = intersecPoints.Select(i => i.DistanceTo(new Point3d(PointToCompare.X, PointToCompare.Y, PointToCompare.Z))).Min();
                }
                else if (!IsCloseTo)
                {
                    Distance = intersecPoints.Select(i => i.DistanceTo(new Point3d(PointToCompare.X, PointToCompare.Y, PointToCompare.Z))).Max();
                }
                // The filter measures to the same point as Distance, so the chosen point matches.
                // If no point matches, FirstOrDefault returns the default Point3d, which is the
                // origin.
                var PointHigher1 = intersecPoints.Where(i => i.DistanceTo(new Point3d(PointToCompare.X, PointToCompare.Y, PointToCompare.Z)) == Distance).FirstOrDefault();
                return PointHigher1;
            }
            catch
            {
                return Point3d.Origin;
            }
        }
    }
}
