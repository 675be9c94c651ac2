/*
 * Reads Civil 3D alignments, profiles and corridors by id or by name, derives cross slopes and
 * distances between alignments, and creates and removes temporary graphics for a rule-checking
 * tool. Most reads run inside TransactionHelper.Wrap, with a lambda that writes its result into a
 * captured local. Most such methods swallow exceptions and return a default value instead: an
 * empty string or list, a null object, a null id or NaN. Temporary graphics are made in two ways.
 * Add* methods append entities straight to model space. Get* methods build entities in memory,
 * which CreateBlockReference can gather into a block whose name starts with
 * "AlignmentCheck-Result". Cleanup is meant to erase those block references with
 * RemoveBlockReferences first and then purge the block records with RemoveBlocksFromDrawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.DatabaseServices;
using Civil = Autodesk.Civil;
using IO = System.IO;

namespace RuleCheck
{
    /// <summary>
    /// Has only static members and no fields, so it keeps no state between calls. Each call reads
    /// the working database or the active document at the moment it runs.
    /// </summary>
    public class CivilExplorer
    {
        /// <summary>
        /// Returns the alignment's site name. A null id skips the transaction and gives an empty
        /// string.
        /// </summary>
        public static string GetAlignmentSiteName(ObjectId<Civil.DatabaseServices.Alignment> alignment)
        {
            string SiteName = "";
            if (!alignment.IsNull)
            {
                TransactionHelper.Wrap((ta) => {
                    try
                    {
                        Civil.DatabaseServices.Alignment Alignment_ = ta.GetObject(alignment, OpenMode.ForRead) as Civil.DatabaseServices.Alignment;
                        SiteName = Alignment_.SiteName;
                    }
                    catch
                    {
                        // This catch also covers an object that opens but is not an Alignment: the
                        // `as` cast gives null and the property read throws.
                        SiteName = "";
                    }
                });
            }
            return SiteName;
        }
        /// <summary>
        /// Collects the names of the profiles attached to the alignment, in the order GetProfileIds
        /// returns them. A null id gives an empty list.
        /// </summary>
        public static List<string> GetProfileNames(ObjectId<Civil.DatabaseServices.Alignment> alignment)
        {
            List<string> ProfileNames = new List<string>();
            if (!alignment.IsNull)
            {
                TransactionHelper.Wrap((ta) => {
                    try
                    {
                        Civil.DatabaseServices.Alignment Alignment_ = ta.GetObject(alignment, OpenMode.ForRead) as Civil.DatabaseServices.Alignment;
                        // If any profile fails to open, the shared catch stops the loop, so the
                        // list holds only the names read before the failure.
                        foreach (ObjectId profileId in Alignment_.GetProfileIds())
                        {
                            Civil.DatabaseServices.Profile Profile_ = ta.GetObject(profileId, OpenMode.ForRead) as Civil.DatabaseServices.Profile;
                            ProfileNames.Add(Profile_.Name);
                        }
                    }
                    catch
                    {
                    }
                });
            }
            return ProfileNames;
        }
        /// <summary>
        /// Same pattern as GetAlignmentSiteName but reads Name. A null id or any failure while
        /// opening leaves the empty string.
        /// </summary>
        public static string GetAlignmentName(ObjectId<Civil.DatabaseServices.Alignment> alignment)
        {
            string Name = "";
            if (!alignment.IsNull)
            {
                TransactionHelper.Wrap((ta) =>
                {
                    try
                    {
                        Civil.DatabaseServices.Alignment Alignment_ = ta.GetObject(alignment, OpenMode.ForRead) as Civil.DatabaseServices.Alignment;
                        Name = Alignment_.Name;
                    }
                    catch
                    {
                    }
                });
            }
            return Name;
        }
        /// <summary>
        /// Scans every alignment id in the working database for one equal to the argument, so the
        /// cost grows with the number of alignments. A null id returns false without scanning.
        /// </summary>
        public static bool IsAlignmentInDrawing(ObjectId<Civil.DatabaseServices.Alignment> alignment)
        {
            bool IsInDrawing = false;
            if (!alignment.IsNull)
            {
                IsInDrawing = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Civil.DatabaseServices.Alignment>().Any((id) => id == alignment);
            }
            return IsInDrawing;
        }
        /// <summary>
        /// Same linear scan as IsAlignmentInDrawing, over profile ids.
        /// </summary>
        public static bool IsProfileInDrawing(ObjectId<Civil.DatabaseServices.Profile> profile)
        {
            bool IsInDrawing = false;
            if (!profile.IsNull)
            {
                IsInDrawing = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Civil.DatabaseServices.Profile>().Any((id) => id == profile);
            }
            return IsInDrawing;
        }
        /// <summary>
        /// Same linear scan as IsAlignmentInDrawing, over corridor ids.
        /// </summary>
        public static bool IsCorridorInDrawing(ObjectId<Civil.DatabaseServices.Corridor> corridor)
        {
            bool IsInDrawing = false;
            if (!corridor.IsNull)
            {
                IsInDrawing = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Civil.DatabaseServices.Corridor>().Any((id) => id == corridor);
            }
            return IsInDrawing;
        }
        /// <summary>
        /// Returns the corridor's name, or an empty string for a null id or when opening or reading
        /// throws.
        /// </summary>
        public static string GetCorrridorName(ObjectId<Civil.DatabaseServices.Corridor> corridor)
        {
            string Name = "";
            if (!corridor.IsNull)
            {
                TransactionHelper.Wrap((ta) =>
                {
                    try
                    {
                        Civil.DatabaseServices.Corridor Corridor_ = ta.GetObject(corridor, OpenMode.ForRead) as Civil.DatabaseServices.Corridor;
                        Name = Corridor_.Name;
                    }
                    catch
                    {
                    }
                });
            }
            return Name;
        }
        /// <summary>
        /// Returns the profile's name, or an empty string for a null id or when opening or reading
        /// throws.
        /// </summary>
        public static string GetProfileName(ObjectId<Civil.DatabaseServices.Profile> profile)
        {
            string Name = "";
            if (!profile.IsNull)
            {
                TransactionHelper.Wrap((ta) =>
                {
                    try
                    {
                        Civil.DatabaseServices.Profile Profile_ = ta.GetObject(profile, OpenMode.ForRead) as Civil.DatabaseServices.Profile;
                        Name = Profile_.Name;
                    }
                    catch
                    {
                    }
                });
            }
            return Name;
        }
        /// <summary>
        /// Lists the names of all corridors in the working database. The ids are gathered before
        /// the transaction starts, and a throw partway through keeps the names already added.
        /// </summary>
        public static List<string> GetCorridorsNames()
        {
            List<string> CorridorNames = new List<string>();
            IEnumerable<ObjectId<Civil.DatabaseServices.Corridor>> CooridorIds = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Civil.DatabaseServices.Corridor>();
            TransactionHelper.Wrap((ta) =>
            {
                try
                {
                    foreach (ObjectId<Civil.DatabaseServices.Corridor> ID in CooridorIds)
                    {
                        ObjectId corridorId = ID;
                        Civil.DatabaseServices.Corridor Corridor_ = ta.GetObject(corridorId, OpenMode.ForRead) as Civil.DatabaseServices.Corridor;
                        CorridorNames.Add(Corridor_.Name);
                    }
                }
                catch
                {
                }
            });
            return CorridorNames;
        }
        /// <summary>
        /// Returns the opened Alignment. It is null for a null id, for a failed open, or for an
        /// object that is not an Alignment.
        /// </summary>
        public static Civil.DatabaseServices.Alignment GetAlignment(ObjectId<Civil.DatabaseServices.Alignment> alignment)
        {
            Civil.DatabaseServices.Alignment alignmentEntity = null;
            if (!alignment.IsNull)
            {
                TransactionHelper.Wrap((ta) =>
                {
                    try
                    {
                        alignmentEntity = ta.GetObject(alignment, OpenMode.ForRead) as Civil.DatabaseServices.Alignment;
                    }
                    catch
                    {
                    }
                });
            }
            return alignmentEntity;
        }
        /// <summary>
        /// Profile counterpart of GetAlignment(id). It returns null under the same conditions.
        /// </summary>
        public static Civil.DatabaseServices.Profile GetProfile(ObjectId<Civil.DatabaseServices.Profile> profile)
        {
            Civil.DatabaseServices.Profile profileEntity = null;
            if (!profile.IsNull)
            {
                TransactionHelper.Wrap((ta) =>
                {
                    try
                    {
                        profileEntity = ta.GetObject(profile, OpenMode.ForRead) as Civil.DatabaseServices.Profile;
                    }
                    catch
                    {
                    }
                });
            }
            return profileEntity;
        }
        /// <summary>
        /// Corridor counterpart of GetAlignment(id). It returns null under the same conditions.
        /// </summary>
        public static Civil.DatabaseServices.Corridor GetCorrridor(ObjectId<Civil.DatabaseServices.Corridor> corridor)
        {
            Civil.DatabaseServices.Corridor corridorEntity = null;
            if (!corridor.IsNull)
            {
                TransactionHelper.Wrap((ta) =>
                {
                    try
                    {
                        corridorEntity = ta.GetObject(corridor, OpenMode.ForRead) as Civil.DatabaseServices.Corridor;
                    }
                    catch
                    {
                    }
                });
            }
            return corridorEntity;
        }
        /// <summary>
        /// Finds the id of the alignment whose name equals the argument. String == is an exact,
        /// case-sensitive comparison. A null or empty name, or no match, returns the default id. If
        /// two alignments share a name, the one enumerated first wins.
        /// </summary>
        public static ObjectId<Civil.DatabaseServices.Alignment> GetAlignment(string AlignmentName)
        {
            ObjectId<Civil.DatabaseServices.Alignment> ID = new ObjectId<Civil.DatabaseServices.Alignment>();
            if (string.IsNullOrEmpty(AlignmentName))
            {
                return ID;
            }
            IEnumerable<ObjectId<Civil.DatabaseServices.Alignment>> AlignmentIds = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Civil.DatabaseServices.Alignment>();
            TransactionHelper.Wrap((ta) =>
            {
                try
                {
                    foreach (ObjectId<Civil.DatabaseServices.Alignment> ID_ in AlignmentIds)
                    {
                        ObjectId id = ID_;
                        // A throw while opening any alignment ends the whole search through the
                        // outer catch. A matching alignment later in the sequence is then not
                        // found, and the default id is returned.
                        Civil.DatabaseServices.Alignment Alignment_ = ta.GetObject(id, OpenMode.ForRead) as Civil.DatabaseServices.Alignment;
                        if (Alignment_.Name == AlignmentName)
                        {
                            ID = (ObjectId<Civil.DatabaseServices.Alignment>)id;
                            break;
                        }
                    }
                }
                catch
                {
                }
            });
            return ID;
        }
        /// <summary>
        /// Same exact-name search as GetAlignment(string), over every profile in the drawing. The
        /// first profile with that name wins, whichever alignment holds it.
        /// </summary>
        public static ObjectId<Civil.DatabaseServices.Profile> GetProfile(string ProfileName)
        {
            ObjectId<Civil.DatabaseServices.Profile> ID = new ObjectId<Civil.DatabaseServices.Profile>();
            if (string.IsNullOrEmpty(ProfileName))
            {
                return ID;
            }
            IEnumerable<ObjectId<Civil.DatabaseServices.Profile>> ProfileIds = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Civil.DatabaseServices.Profile>();
            TransactionHelper.Wrap((ta) =>
            {
                try
                {
                    foreach (ObjectId<Civil.DatabaseServices.Profile> ID_ in ProfileIds)
                    {
                        ObjectId id = ID_;
                        Civil.DatabaseServices.Profile Alignment_ = ta.GetObject(id, OpenMode.ForRead) as Civil.DatabaseServices.Profile;
                        if (Alignment_.Name == ProfileName)
                        {
                            ID = (ObjectId<Civil.DatabaseServices.Profile>)id;
                            break;
                        }
                    }
                }
                catch
                {
                }
            });
            return ID;
        }
        /// <summary>
        /// Same exact-name search as GetAlignment(string), over corridors. An empty name or no
        /// match gives the default id.
        /// </summary>
        public static ObjectId<Civil.DatabaseServices.Corridor> GetCorridor(string CorridorName)
        {
            ObjectId<Civil.DatabaseServices.Corridor> ID = new ObjectId<Civil.DatabaseServices.Corridor>();
            if (string.IsNullOrEmpty(CorridorName))
            {
                return ID;
            }
            IEnumerable<ObjectId<Civil.DatabaseServices.Corridor>> CorridorIds = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Civil.DatabaseServices.Corridor>();
            TransactionHelper.Wrap((ta) =>
            {
                try
                {
                    foreach (ObjectId<Civil.DatabaseServices.Corridor> ID_ in CorridorIds)
                    {
                        ObjectId id = ID_;
                        Civil.DatabaseServices.Corridor Corridor_ = ta.GetObject(id, OpenMode.ForRead) as Civil.DatabaseServices.Corridor;
                        if (Corridor_.Name == CorridorName)
                        {
                            ID = (ObjectId<Civil.DatabaseServices.Corridor>)id;
                            break;
                        }
                    }
                }
                catch
                {
                }
            });
            return ID;
        }
        /// <summary>
        /// Opens the text for read. It returns null for a null id, a failed open, or an object that
        /// is not a DBText.
        /// </summary>
        public static DBText Gettext(ObjectId<DBText> text)
        {
            DBText textentity = null;
            if (!text.IsNull)
            {
                TransactionHelper.Wrap((ta) =>
                {
                    try
                    {
                        textentity = ta.GetObject(text, OpenMode.ForRead) as DBText;
                    }
                    catch
                    {
                    }
                });
            }
            return textentity;
        }
        /// <summary>
        /// Opens the line for read. It returns null for a null id, a failed open, or an object that
        /// is not a Line.
        /// </summary>
        public static Line GetLine(ObjectId<Line> line)
        {
            Line lineentity = null;
            if (!line.IsNull)
            {
                TransactionHelper.Wrap((ta) =>
                {
                    try
                    {
                        lineentity = ta.GetObject(line, OpenMode.ForRead) as Line;
                    }
                    catch
                    {
                    }
                });
            }
            return lineentity;
        }
        /// <summary>
        /// Opens the polyline for read. It returns null for a null id, a failed open, or an object
        /// that is not a Polyline.
        /// </summary>
        public static Polyline GetPolyLine(ObjectId<Polyline> pline)
        {
            Polyline plineentity = null;
            if (!pline.IsNull)
            {
                TransactionHelper.Wrap((ta) =>
                {
                    try
                    {
                        plineentity = ta.GetObject(pline, OpenMode.ForRead) as Polyline;
                    }
                    catch
                    {
                    }
                });
            }
            return plineentity;
        }
        /// <summary>
        /// Returns true when the alignment's profile ids contain the profile's id. If the alignment
        /// is null, the result is true whatever the profile is. If only the profile is null, the
        /// result is false.
        /// </summary>
        public static bool IsProfileInAlignment(Civil.DatabaseServices.Alignment alignment, Civil.DatabaseServices.Profile profile)
        {
            bool IsSameAlignment = false;
            if (alignment != null && profile != null)
            {
                foreach (ObjectId profileId in alignment.GetProfileIds())
                {
                    if (profileId == profile.ObjectId)
                    {
                        IsSameAlignment = true;
                        break;
                    }
                }
            }
            else if (alignment == null)
            {
                IsSameAlignment = true;
            }
            return IsSameAlignment;
        }
        /// <summary>
        /// Derives the left and right cross slopes, in percent, from the pavement links of the
        /// assembly applied at the given station of the baseline.
        /// </summary>
        public static Slope GetSlopeAtStation(Civil.DatabaseServices.Baseline baseline, double Station)
        {
            Slope Rückgabe = new Slope();
            // Any exception, for example when no assembly applies at that station, is swallowed.
            // The Slope is then returned with whatever sides were filled before the throw.
            try
            {
                Civil.DatabaseServices.AppliedAssembly appliedAssembly = baseline.GetAppliedAssemblyAtStation(Station);
                Civil.DatabaseServices.CalculatedLinkCollection KalkulierteLinks = null;
                // Links are looked up by the code "Belag" first. The code "Pave" is only tried
                // when that lookup finds none.
                KalkulierteLinks = appliedAssembly.GetLinksByCode("Belag");
                if (KalkulierteLinks.Count == 0)
                {
                    KalkulierteLinks = appliedAssembly.GetLinksByCode("Pave");
                }
                // With neither code present, the Slope is returned exactly as its constructor left
                // it.
                if (KalkulierteLinks.Count == 0)
                {
                    return Rückgabe;
                }
                foreach (Civil.DatabaseServices.CalculatedLink link in KalkulierteLinks)
                {
                    Civil.DatabaseServices.CalculatedPointCollection points = link.CalculatedPoints;
                    // Walks consecutive point pairs along each link, so a link with n points gives
                    // n-1 segments and a single-point link gives none.
                    for (int i = 0; i < points.Count - 1; i++)
                    {
                        Point3d p1_ = points[i].StationOffsetElevationToBaseline;
                        Point3d p2_ = points[i + 1].StationOffsetElevationToBaseline;
                        // Each point is reduced to (offset from baseline, elevation). X is the
                        // horizontal offset and Y is the height in the 2D points below.
                        Point2d p1 = new Point2d(p1_.Y, p1_.Z);
                        Point2d p2 = new Point2d(p2_.Y, p2_.Z);
                        // The segment's side is decided by the sign of its midpoint offset.
                        // Positive is right and negative is left. A segment centred exactly on the
                        // baseline (midpoint 0) sets neither side.
                        if ((p1.X + p2.X) / 2 > 0)
                        {
                            // Rise divided by the absolute run, times 100, rounded to two
                            // decimals. Example: p1=(1, 10.00), p2=(4, 9.94) has midpoint 2.5, so
                            // it is a right-side segment. The slope is -0.06/3*100 = -2.00 and the
                            // distance is sqrt(9+0.0036) ≈ 3.0006.
                            Rückgabe.SlopeRight = Math.Round((p2.Y - p1.Y) / Math.Abs(p2.X - p1.X) * 100, 2);
                            // DistanceToRight is the sloped segment length, not the horizontal
                            // run. Each later right-side segment overwrites both values, so the
                            // last one visited across all links wins. The left side below works
                            // the same way.
                            Rückgabe.DistanceToRight = p1.GetDistanceTo(p2);
                        }
                        if ((p1.X + p2.X) / 2 < 0)
                        {
                            Rückgabe.SlopeLeft = Math.Round((p2.Y - p1.Y) / Math.Abs(p2.X - p1.X) * 100, 2);
                            Rückgabe.DistanceToLeft = p1.GetDistanceTo(p2);
                        }
                    }
                }
            }
            catch
            {
            }
            return Rückgabe;
        }
        /// <summary>
        /// Returns the distance from the baseline's alignment at the given station to the parallel
        /// alignment. It is NaN when either alignment cannot be opened or the computation throws.
        /// </summary>
        public static double GetDistanceToParallelAlignment(Civil.DatabaseServices.Baseline baseline, ObjectId<Civil.DatabaseServices.Alignment> ParallelAlignmentID, double Station)
        {
            double DistanceToParallelAlignment = double.NaN;
            double StationOnParallelAlignment = double.NaN;
            TransactionHelper.Wrap((ta) =>
            {
                try
                {
                    Civil.DatabaseServices.Alignment BasisAlignment = ta.GetObject(baseline.AlignmentId, OpenMode.ForRead) as Civil.DatabaseServices.Alignment;
                    Civil.DatabaseServices.Alignment ParallelAlignment = ta.GetObject(ParallelAlignmentID, OpenMode.ForRead) as Civil.DatabaseServices.Alignment;
                    // DistanceToAlignment fills both ref values. The station on the parallel
                    // alignment is computed but not returned.
                    BasisAlignment.DistanceToAlignment(Station, ParallelAlignment, ref DistanceToParallelAlignment, ref StationOnParallelAlignment);
                }
                catch
                {
                }
            });
            return DistanceToParallelAlignment;
        }
        /// <summary>
        /// Finds the first profile view of the alignment that has a graph override for the given
        /// profile. It returns null if either argument is null, if no view matches, or on any
        /// throw.
        /// </summary>
        public static Civil.DatabaseServices.ProfileView GetProfileView(Civil.DatabaseServices.Alignment alignment, Civil.DatabaseServices.Profile profile)
        {
            Civil.DatabaseServices.ProfileView pv = null;
            if (alignment == null || profile == null)
            {
                return pv;
            }
            TransactionHelper.Wrap((ta) =>
            {
                try
                {
                    foreach (ObjectId pvId in alignment.GetProfileViewIds())
                    {
                        Civil.DatabaseServices.ProfileView pv_ = ta.GetObject(pvId, OpenMode.ForRead) as Civil.DatabaseServices.ProfileView;
                        foreach (Civil.DatabaseServices.ProfileOverride profileOverride in pv_.GraphOverrides)
                        {
                            // Both the override's profile name and its profile id must match the
                            // profile. A name match alone is not enough.
                            if (profileOverride.ProfileName == profile.Name && profileOverride.ProfileId == profile.ObjectId)
                            {
                                pv = pv_;
                                break;
                            }
                        }
                        // The inner break only leaves the override loop. This check stops the scan
                        // of further profile views once a match is found.
                        if (pv != null) break;
                    }
                }
                catch
                {
                }
            });
            return pv;
        }
        #region temporary graphic
        /// <summary>
        /// Builds a path next to the drawing file by appending the input to its file name. For
        /// example, "C:\p\road.dwg" with "_check" becomes "C:\p\road_check.dwg". When FindFile
        /// throws, the path falls back to the user's Documents folder. Only the file name changes,
        /// so a folder named like the drawing keeps its name.
        /// </summary>
        public static string GetFilePath(string input)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.HostApplicationServices Host = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.Current;
            string FilePath = "";
            try
            {
                FilePath = Host.FindFile(doc.Name, doc.Database, Autodesk.AutoCAD.DatabaseServices.FindFileHint.Default);
            }
            catch
            {
                FilePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + @"\" + doc.Name;
            }
            string Name = IO.Path.GetFileNameWithoutExtension(FilePath);
            return IO.Path.Combine(IO.Path.GetDirectoryName(FilePath), Name + input + IO.Path.GetExtension(FilePath));
        }
        /// <summary>
        /// Text is red, green or blue for those exact strings, and black when the color is blank.
        /// Any other value leaves the color unset. SetDatabaseDefaults runs before the color is set,
        /// so the chosen color is kept. The returned id is null if appending
        /// fails.
        /// </summary>
        public static ObjectId AddTemporaryText(string text, Point3d Position, string color, double height)
        {
            DBText acText = new DBText();
            TransactionHelper.Wrap((ta) =>
            {
                // Only model space needs write access to append the text. The block table is only
                // read to look up model space.
                BlockTable bt = ta.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                // Height is set before the try block, so an exception from this setter is not
                // caught here and leaves the lambda.
                acText.Height = height;
                try
                {
                    acText.Position = Position;
                    acText.TextString = text;
                    acText.SetDatabaseDefaults();
                    if (color == "red")
                    {
                        acText.Color = Color.FromRgb(255, 0, 0);
                    }
                    if (color == "green")
                    {
                        acText.Color = Color.FromRgb(0, 255, 0);
                    }
                    if (color == "blue")
                    {
                        acText.Color = Color.FromRgb(0, 0, 255);
                    }
                    if (string.IsNullOrWhiteSpace(color))
                    {
                        acText.Color = Color.FromRgb(0, 0, 0);
                    }
                    btr.AppendEntity(acText);
                    ta.AddNewlyCreatedDBObject(acText, true);
                }
                catch
                {
                }
            });
            return acText.ObjectId;
        }
        /// <summary>
        /// Appends a line with database defaults to model space and returns its id. If appending
        /// fails inside the try, the line never gets an id, so the returned id is null.
        /// </summary>
        public static ObjectId AddTemporaryLine(Point3d startPoint, Point3d endPoint)
        {
            Line line = new Line();
            TransactionHelper.Wrap((ta) =>
            {
                BlockTable bt = ta.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                try
                {
                    line.StartPoint = startPoint;
                    line.EndPoint = endPoint;
                    line.SetDatabaseDefaults();
                    btr.AppendEntity(line);
                    ta.AddNewlyCreatedDBObject(line, true);
                }
                catch
                {
                }
            });

            return line.ObjectId;
        }
        /// <summary>
        /// Sets the same properties and colour rules as AddTemporaryText but never adds the text to
        /// a database. The caller owns the object and can append it later, as CreateBlockReference
        /// does with its entity list. A throwing setter still returns the partly set text.
        /// </summary>
        public static DBText GetTemporaryText(string text, Point3d Position, string color, double height)
        {
            DBText acText = new DBText();
            acText.Height = height;
            try
            {
                acText.Position = Position;
                acText.TextString = text;
                acText.SetDatabaseDefaults();
                if (color == "red")
                {
                    acText.Color = Color.FromRgb(255, 0, 0);
                }
                if (color == "green")
                {
                    acText.Color = Color.FromRgb(0, 255, 0);
                }
                if (color == "blue")
                {
                    acText.Color = Color.FromRgb(0, 0, 255);
                }
                if (string.IsNullOrWhiteSpace(color))
                {
                    acText.Color = Color.FromRgb(0, 0, 0);
                }
            }
            catch
            {
            }
            return acText;
        }
        /// <summary>
        /// Builds a line that belongs to no database. SetDatabaseDefaults is not called, so every
        /// property except the two endpoints keeps the default of a new Line.
        /// </summary>
        public static Line GetTemporaryLine(Point3d startPoint, Point3d endPoint)
        {
            Line line = new Line();
            try
            {
                line.StartPoint = startPoint;
                line.EndPoint = endPoint;
            }
            catch
            {
            }

            return line;
        }
        /// <summary>
        /// Builds a closed, in-memory four-vertex polyline with zero bulge and width, so every side
        /// is straight. Example: bottomLeft (0,0), bottomRight (10,0), topLeft (0,2), topRight
        /// (10,2) gives the path (0,2)→(10,2)→(10,0)→(0,0), closing back to (0,2), which runs
        /// clockwise.
        /// </summary>
        public static Polyline GetBoundaryAroundText(Point2d bottomLeft, Point2d bottomRight, Point2d topLeft, Point2d topRight)
        {
            Polyline polyline = new Polyline();
            try
            {
                polyline.AddVertexAt(0, topLeft, 0, 0, 0);
                polyline.AddVertexAt(1, topRight, 0, 0, 0);
                polyline.AddVertexAt(2, bottomRight, 0, 0, 0);
                polyline.AddVertexAt(3, bottomLeft, 0, 0, 0);
                polyline.Closed = true;
            }
            catch
            {
            }
            return polyline;
        }
        /// <summary>
        /// Erases one entity. A null id returns before any transaction is started. Opening and
        /// erasing are not inside a try here, so an exception from them leaves the lambda for
        /// TransactionHelper.Wrap to handle.
        /// </summary>
        public static void RemoveObject(ObjectId ID)
        {
            if (ID.IsNull)
            {
                return;
            }
            TransactionHelper.Wrap((ta) =>
            {
                Entity Entity_ = ta.GetObject(ID, OpenMode.ForWrite) as Entity;
                Entity_.Erase();
            });
        }
        /// <summary>
        /// Erases all given entities within one Wrap call. Each erase has its own try, so an id
        /// that cannot be opened or erased is skipped and the rest are still erased. An empty
        /// collection returns without starting a transaction.
        /// </summary>
        public static void RemoveObjects(ObjectIdCollection IDs)
        {
            if (IDs.Count == 0)
            {
                return;
            }
            TransactionHelper.Wrap((ta) =>
            {
                foreach (ObjectId ID in IDs)
                {
                    try
                    {
                        Entity Entity_ = ta.GetObject(ID, OpenMode.ForWrite) as Entity;
                        Entity_.Erase();
                    }
                    catch
                    {
                    }
                }
            });
        }
        /// <summary>
        /// Builds the same closed rectangle as GetBoundaryAroundText, then applies database
        /// defaults and appends it to model space. The returned id is null if any step in the try
        /// fails.
        /// </summary>
        public static ObjectId AddBoundaryAroundText(Point2d bottomLeft, Point2d bottomRight, Point2d topLeft, Point2d topRight)
        {
            Polyline polyline = new Polyline();
            TransactionHelper.Wrap((ta) =>
            {
                BlockTable bt = ta.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                try
                {
                    polyline.AddVertexAt(0, topLeft, 0, 0, 0);
                    polyline.AddVertexAt(1, topRight, 0, 0, 0);
                    polyline.AddVertexAt(2, bottomRight, 0, 0, 0);
                    polyline.AddVertexAt(3, bottomLeft, 0, 0, 0);
                    polyline.Closed = true;
                    polyline.SetDatabaseDefaults();
                    btr.AppendEntity(polyline);
                    ta.AddNewlyCreatedDBObject(polyline, true);
                }
                catch
                {
                }
            });
            return polyline.ObjectId;
        }
        /// <summary>
        /// Puts the given entities into a new block definition and inserts one reference to it in
        /// model space. It returns that reference, or null for an empty list or when any step
        /// fails.
        /// </summary>
        public static BlockReference CreateBlockReference(List<Entity> Entites)
        {
            if (Entites.Count == 0)
            {
                return null;
            }
            BlockReference br = null;
            Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock = null;
            TransactionHelper.Wrap((ta) =>
            {
                try
                {
                    // The active document is locked for the rest of the transaction's work. The
                    // lock is only released after Wrap returns.
                    docLock = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument();
                    BlockTable bt = ta.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btrec = new BlockTableRecord();
                    string neu = "AlignmentCheck-Result";
                    int zaehler = 0;
                    // Picks the first free name. Example: if "AlignmentCheck-Result" and
                    // "AlignmentCheck-Result (0)" both exist, the loop tries the base name, then
                    // "(0)", then settles on "AlignmentCheck-Result (1)".
                    while (bt.Has(neu))
                    {
                        neu = "AlignmentCheck-Result (" + zaehler.ToString() + ")";
                        zaehler++;
                    }
                    btrec.Name = neu;
                    // The block table was opened for read. It must be upgraded to write before a
                    // new record can be added.
                    bt.UpgradeOpen();
                    ObjectId id = bt.Add(btrec);
                    ta.AddNewlyCreatedDBObject((btrec), true);
                    foreach (Entity entity in Entites)
                    {
                        // Appending moves each entity into the new record, so the list may only
                        // hold entities that belong to no database yet, such as those returned by
                        // the Get* methods.
                        btrec.AppendEntity(entity);
                        ta.AddNewlyCreatedDBObject(entity, true);
                    }
                    BlockTableRecord ms = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    // The record's origin is left at its default, and the reference is placed at
                    // Point3d.Origin. The entities therefore appear at the coordinates they were
                    // built with.
                    br = new BlockReference(Point3d.Origin, id);
                    ms.AppendEntity(br);
                    ta.AddNewlyCreatedDBObject(br, true);
                }
                catch
                {
                }
            });
            // Runs after Wrap whether or not the try succeeded, because the catch swallows errors.
            // docLock is still null if the code never reached LockDocument.
            docLock?.Dispose();
            return br;
        }
        /// <summary>
        /// Erases every block reference whose block name starts with "AlignmentCheck-Result". This
        /// prefix also matches the numbered names made by CreateBlockReference.
        /// </summary>
        public static void RemoveBlockReferences()
        {
            TransactionHelper.Wrap((ta) =>
            {
                try
                {
                    foreach (ObjectId<BlockReference> br_ in HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<BlockReference>())
                    {
                        BlockReference br = (BlockReference)ta.GetObject(br_.OId, OpenMode.ForRead);
                        if (br.Name.StartsWith("AlignmentCheck-Result"))
                        {
                            // References are opened for read so that their names can be checked.
                            // Only a matching reference is upgraded to write before it is erased.
                            br.UpgradeOpen();
                            br.Erase();
                        }
                    }
                }
                catch
                {
                }
            });
        }
        /// <summary>
        /// Erases the "AlignmentCheck-Result" block definitions. It repeats passes until a pass
        /// finds no record that can be purged.
        /// </summary>
        public static void RemoveBlocksFromDrawing()
        {
            TransactionHelper.Wrap((ta) =>
            {
                try
                {
                    BlockTable bt = ta.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForRead) as BlockTable;
                    ObjectIdCollection ids = new ObjectIdCollection();
                    Database db = HostApplicationServices.WorkingDatabase;
                    do
                    {
                        ids.Clear();
                        foreach (ObjectId id in bt)
                        {
                            if (((BlockTableRecord)ta.GetObject(id, OpenMode.ForWrite)).Name.StartsWith("AlignmentCheck-Result"))
                            {
                                ids.Add(id);
                            }
                        }
                        // Purge removes from the collection every id that is still referenced. A
                        // record used by an existing block reference is therefore kept, which is
                        // why erasing the references with RemoveBlockReferences first lets these
                        // records go.
                        db.Purge(ids);
                        foreach (ObjectId btrId in ids)
                        {
                            BlockTableRecord btr = ta.GetObject(btrId, OpenMode.ForWrite) as BlockTableRecord;
                            btr.Erase();
                        }
                    } while (ids.Count != 0);
                }
                catch
                {
                }
            });
        }
        /// <summary>
        /// Returns the combined extents of the given objects as computed by the transaction. If
        /// that computation throws, it returns a default-constructed Extents3d.
        /// </summary>
        public static Extents3d GetGeometricExtents(ObjectIdCollection IDS)
        {
            Extents3d ext = new Extents3d();
            TransactionHelper.Wrap((ta) =>
            {
                try
                {
                    ext = ta.GetExtents(IDS);
                }
                catch
                {
                }
            });
            return ext;
        }
        #endregion
    }
}
