/*
 * Places Civil 3D labels on a TIN surface and keeps them in step with edits. A Settings object
 * raises change notifications for bound controls. It holds the chosen surface, which label kinds
 * to add, optional inclusive elevation and slope bounds, and label style names that it restores
 * from and writes back to LabelSettings. Passing it to the SurfaceLables constructor runs Execute.
 * In one transaction, Execute labels vertices by elevation, numbers triangles at their centroids
 * and labels triangle edges by slope, then hooks Update_labels to the surface's Modified event so
 * that every edit rebuilds the labels. Deactivating the drawing, or calling ExecuteDeleteLabels on
 * a picked surface, calls RemoveOLDLables and detaches that handler again.
 */
using System.Collections.Generic;
using System.Linq;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Surface = Autodesk.Civil.DatabaseServices.Surface;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using SurfaceOffset.Helpers;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace SurfaceLabels
{
/// <summary>
/// Holds the labelling options. Every property setter raises PropertyChanged so bound controls
/// refresh. The three style setters also resolve a style ObjectId and store the chosen name in
/// LabelSettings.Default.
/// </summary>
public class Settings : INotifyPropertyChanged
{
    ObjectId<Surface> _surfaceID;
    bool _isAddElevationLabels;
    bool _isAddSlopeLabels;
    bool _isAddTriangleNumbers;
    /// <summary>
    /// Each Is...Than flag switches one bound on, and the matching double holds its value. Both
    /// bounds are inclusive in the filters, and when neither flag of a pair is set, every vertex or
    /// edge is labelled.
    /// </summary>
    bool _isElevationGreaterThan;
    bool _isElevationLessThan;
    double _elevationLessThan;
    double _elevationGreaterThan;
    bool _isSlopeGreaterThan;
    bool _isSlopeLessThan;
    double _slopeLessThan;
    double _slopeGreaterThan;
    string _elevationStyle;
    string _slopeStyle;
    string _centriodStyle;
    public ObjectId<Surface> SurfaceID
    {
        get => _surfaceID;
        // Choosing a surface overwrites all four bound values with the surface's own range from
        // CivilHelper.GetSurfaceProperties. SlopeLessThan takes MaxGrade, SlopeGreaterThan takes
        // MinGrade, ElevationLessThan takes MaxElevation and ElevationGreaterThan takes
        // MinElevation.
        set
        {
            _surfaceID = value;
            NotifyPropertyChanged(nameof(SurfaceID));
            SurfaceProperties surfaceProperties = CivilHelper.GetSurfaceProperties(_surfaceID);
            SlopeLessThan = surfaceProperties.MaxGrade;
            NotifyPropertyChanged(nameof(SlopeLessThan));
            SlopeGreaterThan = surfaceProperties.MinGrade;
            NotifyPropertyChanged(nameof(SlopeGreaterThan));
            ElevationLessThan = surfaceProperties.MaxElevation;
            NotifyPropertyChanged(nameof(ElevationLessThan));
            ElevationGreaterThan = surfaceProperties.MinElevation;
            NotifyPropertyChanged(nameof(ElevationGreaterThan));
        }
    }
    public bool IsAddElevationLabels
    {
        get => _isAddElevationLabels;
        set
        {
            _isAddElevationLabels = value;
            NotifyPropertyChanged(nameof(IsAddElevationLabels));
        }
    }
    public bool IsAddSlopeLabels
    {
        get => _isAddSlopeLabels;
        set
        {
            _isAddSlopeLabels = value;
            NotifyPropertyChanged(nameof(IsAddSlopeLabels));
        }
    }
    public bool IsAddTriangleNumbers
    {
        get => _isAddTriangleNumbers;
        set
        {
            _isAddTriangleNumbers = value;
            NotifyPropertyChanged(nameof(IsAddTriangleNumbers));
        }
    }
    public bool IsElevationGreaterThan
    {
        get => _isElevationGreaterThan;
        set
        {
            _isElevationGreaterThan = value;
            NotifyPropertyChanged(nameof(IsElevationGreaterThan));
        }
    }
    public bool IsElevationLessThan
    {
        get => _isElevationLessThan;
        set
        {
            _isElevationLessThan = value;
            NotifyPropertyChanged(nameof(IsElevationLessThan));
        }
    }
    public double ElevationLessThan
    {
        get => _elevationLessThan;
        set
        {
            _elevationLessThan = value;
            NotifyPropertyChanged(nameof(ElevationLessThan));
        }
    }
    public double ElevationGreaterThan
    {
        get => _elevationGreaterThan;
        set
        {
            _elevationGreaterThan = value;
            NotifyPropertyChanged(nameof(ElevationGreaterThan));
        }
    }
    public bool IsSlopeGreaterThan
    {
        get => _isSlopeGreaterThan;
        set
        {
            _isSlopeGreaterThan = value;
            NotifyPropertyChanged(nameof(IsSlopeGreaterThan));
        }
    }
    public bool IsSlopeLessThan
    {
        get => _isSlopeLessThan;
        set
        {
            _isSlopeLessThan = value;
            NotifyPropertyChanged(nameof(IsSlopeLessThan));
        }
    }
    public double SlopeLessThan
    {
        get => _slopeLessThan;
        set
        {
            _slopeLessThan = value;
            NotifyPropertyChanged(nameof(SlopeLessThan));
        }
    }
    public double SlopeGreaterThan
    {
        get => _slopeGreaterThan;
        set
        {
            _slopeGreaterThan = value;
            NotifyPropertyChanged(nameof(SlopeGreaterThan));
        }
    }
    public string ElevationStyle
    {
        get => _elevationStyle;
        set
        {
            _elevationStyle = value;
            NotifyPropertyChanged(nameof(ElevationStyle));
            ElevationStyleID = SurfaceOffset.Helpers.CivilHelper.GetElevationStyleID(_elevationStyle);
            SurfaceLabels.Properties.LabelSettings.Default.ElevationStyleName = _elevationStyle;
        }
    }
    public string SlopeStyle
    {
        get => _slopeStyle;
        set
        {
            _slopeStyle = value;
            NotifyPropertyChanged(nameof(SlopeStyle));
            SlopeStyleID = SurfaceOffset.Helpers.CivilHelper.GetSlopeStyleID(_slopeStyle);
            SurfaceLabels.Properties.LabelSettings.Default.SlopeStyleName = _slopeStyle;
        }
    }
    public string CentriodStyle
    {
        get => _centriodStyle;
        set
        {
            _centriodStyle = value;
            NotifyPropertyChanged(nameof(CentriodStyle));
            CentriodStyleID = SurfaceOffset.Helpers.CivilHelper.GetElevationStyleID(_centriodStyle);
            SurfaceLabels.Properties.LabelSettings.Default.CentriodStyleName = _centriodStyle;
        }
    }
    public ObjectId CentriodStyleID { get; set; }
    public ObjectId SlopeStyleID { get; set; }
    public ObjectId ElevationStyleID { get; set; }
    /// <summary>
    /// Names offered for choice; the centroid style is also chosen from ElevationStyles.
    /// </summary>
    public IEnumerable<string> ElevationStyles { get; set; }
    public IEnumerable<string> SlopeStyles { get; set; }
    /// <summary>
    /// Restores each style from its saved name when that name is non-empty and still exists in the
    /// drawing. Otherwise it takes the first available name, which is null when the list is empty.
    /// Going through the setters means each choice also sets its style ID and is written back to
    /// LabelSettings. All three label kinds start switched on, while the bound flags keep their
    /// default of false.
    /// </summary>
    public Settings(CivilDocument doc)
    {
        ElevationStyles = CivilHelper.GetElevationStyleNames(doc);
        if (string.IsNullOrEmpty(SurfaceLabels.Properties.LabelSettings.Default.ElevationStyleName) || !ElevationStyles.Contains(SurfaceLabels.Properties.LabelSettings.Default.ElevationStyleName))
        {
            ElevationStyle = ElevationStyles.FirstOrDefault();
        }
        else
        {
            ElevationStyle = SurfaceLabels.Properties.LabelSettings.Default.ElevationStyleName;
        }
        SlopeStyles = CivilHelper.GetSlopeStyleNames(doc);
        if (string.IsNullOrEmpty(SurfaceLabels.Properties.LabelSettings.Default.SlopeStyleName) || !SlopeStyles.Contains(SurfaceLabels.Properties.LabelSettings.Default.SlopeStyleName))
        {
            SlopeStyle = SlopeStyles.FirstOrDefault();
        }
        else
        {
            SlopeStyle = SurfaceLabels.Properties.LabelSettings.Default.SlopeStyleName;
        }

        if (string.IsNullOrEmpty(SurfaceLabels.Properties.LabelSettings.Default.CentriodStyleName) || !ElevationStyles.Contains(SurfaceLabels.Properties.LabelSettings.Default.CentriodStyleName))
        {
            CentriodStyle = ElevationStyles.FirstOrDefault();
        }
        else
        {
            CentriodStyle = SurfaceLabels.Properties.LabelSettings.Default.CentriodStyleName;
        }
        IsAddSlopeLabels = true;
        IsAddElevationLabels = true;
        IsAddTriangleNumbers = true;
    }

    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// Every caller here passes the name explicitly; CallerMemberName fills it in only when it is
    /// omitted.
    /// </summary>
    void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

}
public partial class SurfaceLables
{
    /// <summary>
    /// Static, so all instances share it. The Modified handler and parameterless instances read the
    /// Settings most recently passed to the constructor.
    /// </summary>
    static Settings _Settings { get; set; }
    DocumentCollection docMan = AcApp.DocumentManager;
    /// <summary>
    /// Constructing with settings stores them and labels at once. The parameterless constructor
    /// suits calls such as ExecuteDeleteLabels and RemoveEventHandlers, which add no labels.
    /// </summary>
    public SurfaceLables(Settings setting)
    {
        _Settings = setting;
        Execute();
    }
    public SurfaceLables()
    {
    }
    /// <summary>
    /// Labelling runs before AddEventHandler, so the Modified subscription is made only after this
    /// run's labels exist.
    /// </summary>
    public void Execute()
    {
        TransactionHelper.Wrap(ta => 
        {
        AddLables(ta, _Settings.SurfaceID);
        AddEventHandler(ta, _Settings.SurfaceID);
        });
    }

    /// <summary>
    /// A null ID returns at once with nothing changed. The cast requires a TIN surface, and any
    /// other surface type throws here. Vertex labels come first; one pass over the triangles then
    /// adds the numbers and the edge slope labels together.
    /// </summary>
    void AddLables(Transaction ta, ObjectId SurfaceID)
    {
        if (SurfaceID.IsNull) { return; }
        Mouse.OverrideCursor = Cursors.Wait;

        TinSurface surface = (TinSurface)ta.GetObject(SurfaceID, OpenMode.ForRead);

        if (_Settings.IsAddElevationLabels)
        {
            AddVertexLabels(surface.Vertices, SurfaceID);
        }

        if (_Settings.IsAddTriangleNumbers || _Settings.IsAddSlopeLabels)
        {
            // Numbers start at 1, rise only while numbering is on, and follow the order in which
            // surface.Triangles yields them. A rebuild after an edit therefore numbers from 1
            // again.
            int Tcount = 1;
            foreach (var triangle in surface.Triangles)
            {
                // A triangle whose labels fail to be created is skipped, and the loop goes on with
                // the next one.
                try
                {
                    if (_Settings.IsAddTriangleNumbers)
                    {
                        AddCentriodLabel(triangle, SurfaceID, Tcount, ta);
                        Tcount++;
                    }
                    if (_Settings.IsAddSlopeLabels)
                    {
                        AddSlopeLabels(triangle, SurfaceID);
                    }
                }
                catch { }
            }
        }
        Mouse.OverrideCursor = Cursors.Arrow;
    }
    /// <summary>
    /// Runs on each Modified event of a hooked surface, where sender is that surface.
    /// RemoveOLDLables and then AddLables run in one transaction using the static settings.
    /// Exceptions are caught and ignored here.
    /// </summary>
    void Update_labels(object sender, EventArgs e)
    {
        try
        {
            TransactionHelper.Wrap(ta =>
            {
            TinSurface surface = (TinSurface)sender;
            RemoveOLDLables(ta, surface.ObjectId);
            AddLables(ta, surface.ObjectId);
            });
        }
        catch { }
    }

    /// <summary>
    /// Hooks the drawing's deactivation to docMan_DocumentCreated, which tears down the handlers.
    /// It then opens the surface for write and hooks Update_labels to its Modified event.
    /// </summary>
    public void AddEventHandler(Transaction ta, ObjectId SurfaceID)
    {
        docMan.DocumentToBeDeactivated += docMan_DocumentCreated;
        if (!SurfaceID.IsNull)
        {
            TinSurface surface = (TinSurface)SurfaceID.GetObject(OpenMode.ForWrite);
            
            surface.Modified += Update_labels;
        }
    }

    void docMan_DocumentCreated(object sender, DocumentCollectionEventArgs e)
    {
        RemoveEventHandlers();
    }

    /// <summary>
    /// Works on every surface in the active drawing, not only the labelled one: each gets
    /// RemoveOLDLables and loses Update_labels. The document lock allows these writes from an event
    /// handler outside a command, and the commit makes them persist. Removing a handler that was
    /// never attached does nothing. A surface that fails, such as one that is not a TIN surface and
    /// so fails the cast, is skipped by the inner catch.
    /// </summary>
    public void RemoveEventHandlers()
    {
        try
        {
            docMan.DocumentToBeDeactivated -= docMan_DocumentCreated;
            Document doc = AcApp.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            using (doc.LockDocument())
            using (OpenCloseTransaction t = db.TransactionManager.StartOpenCloseTransaction())
            {
                CivilDocument civDoc = CivilDocument.GetCivilDocument(db);
                ObjectIdCollection surfIds = civDoc.GetSurfaceIds();
                foreach (ObjectId surfId in surfIds)
                {
                    try
                    {
                        TinSurface surface = (TinSurface)t.GetObject(surfId, OpenMode.ForRead);
                        RemoveOLDLables(t, surfId);
                        surface.Modified -= Update_labels;
                    }
                    catch { }
                }
                t.Commit();
            }
        }
        catch { }
    }

    /// <summary>
    /// Numbers one triangle. Its three plan corners form a closed polyline, a region built from it
    /// yields the centroid, and an elevation label placed there has every text component overridden
    /// with the number. Example: corners (0,0), (3,0) and (0,3) give centroid (1,1), whose label
    /// reads the triangle number instead of an elevation. Each vertex is inserted at index 0, so
    /// the corners end up in reverse order, which leaves the centroid unchanged.
    /// </summary>
    void AddCentriodLabel(TinSurfaceTriangle triangle, ObjectId SurfaceID, int Tcount, Transaction ta)
    {
        // Get the polygon that defines the triangle
        Polyline polyline = new Polyline();
        polyline.AddVertexAt(0, new Point2d(triangle.Vertex1.Location.X, triangle.Vertex1.Location.Y), 0.0, 0.0, 0.0);
        polyline.AddVertexAt(0, new Point2d(triangle.Vertex2.Location.X, triangle.Vertex2.Location.Y), 0.0, 0.0, 0.0);
        polyline.AddVertexAt(0, new Point2d(triangle.Vertex3.Location.X, triangle.Vertex3.Location.Y), 0.0, 0.0, 0.0);
        polyline.Closed = true;
        DBObjectCollection dBObjectCollection = new DBObjectCollection();
        dBObjectCollection.Add(polyline);
        // Create a region for the triangle
        Region region = (Region)Region.CreateFromCurves(dBObjectCollection)[0];
        // An origin at zero with the world X and Y axes makes AreaProperties report the centroid
        // in world XY, the coordinates that the label needs.
        Point3d o = new Point3d();
        Vector3d xAxis = Vector3d.XAxis;
        Vector3d yAxis = Vector3d.YAxis;
        var area = region.AreaProperties(ref o, ref xAxis, ref yAxis);
        Point2d p = area.Centroid;
        ObjectId labelID = SurfaceElevationLabel.Create(SurfaceID, p, _Settings.CentriodStyleID);
        SurfaceElevationLabel label = (SurfaceElevationLabel)ta.GetObject(labelID, OpenMode.ForWrite);
        foreach (var item in label.GetTextComponentIds())
        {
            label.SetTextComponentOverride(item, Tcount.ToString(), TextJustificationType.TopCenter);
        }
        // The polyline and region were never added to the database, so they are disposed here.
        polyline.Dispose();
        region.Dispose();
    }
    /// <summary>
    /// Labels each of the triangle's three edges between its endpoints, filtered by the percent
    /// grade from GetSlope against the enabled inclusive bounds. Example: with both bounds on at 2
    /// and 10, edges of grade 5 and 10 get labels and an edge of 12 does not. An edge shared by two
    /// triangles is labelled once for each triangle.
    /// </summary>
    void AddSlopeLabels(TinSurfaceTriangle triangle, ObjectId SurfaceID)
    {
        // Get the Points that define the edge
        Point3d P1 = triangle.Edge1.Vertex1.Location;
        Point3d P2 = triangle.Edge1.Vertex2.Location;
        Point3d P3 = triangle.Edge2.Vertex1.Location;
        Point3d P4 = triangle.Edge2.Vertex2.Location;
        Point3d P5 = triangle.Edge3.Vertex1.Location;
        Point3d P6 = triangle.Edge3.Vertex2.Location;

        if (!_Settings.IsSlopeGreaterThan && !_Settings.IsSlopeLessThan)
        {
            SurfaceSlopeLabel.Create(SurfaceID, new Point2d(P1.X, P1.Y), new Point2d(P2.X, P2.Y), _Settings.SlopeStyleID);
            SurfaceSlopeLabel.Create(SurfaceID, new Point2d(P3.X, P3.Y), new Point2d(P4.X, P4.Y), _Settings.SlopeStyleID);
            SurfaceSlopeLabel.Create(SurfaceID, new Point2d(P5.X, P5.Y), new Point2d(P6.X, P6.Y), _Settings.SlopeStyleID);
        }
        else if (_Settings.IsSlopeGreaterThan && _Settings.IsSlopeLessThan)
        {
            double slope = GetSlope(P1, P2);
            if (slope >= _Settings.SlopeGreaterThan && slope <= _Settings.SlopeLessThan)
            {
                SurfaceSlopeLabel.Create(SurfaceID, new Point2d(P1.X, P1.Y), new Point2d(P2.X, P2.Y), _Settings.SlopeStyleID);
            }
            double slope2 = GetSlope(P3, P4);
            if (slope2 >= _Settings.SlopeGreaterThan && slope2 <= _Settings.SlopeLessThan)
            {
                SurfaceSlopeLabel.Create(SurfaceID, new Point2d(P3.X, P3.Y), new Point2d(P4.X, P4.Y), _Settings.SlopeStyleID);
            }
            double slope3 = GetSlope(P5, P6);
            if (slope3 >= _Settings.SlopeGreaterThan && slope3 <= _Settings.SlopeLessThan)
            {
                SurfaceSlopeLabel.Create(SurfaceID, new Point2d(P5.X, P5.Y), new Point2d(P6.X, P6.Y), _Settings.SlopeStyleID);
            }
        }
        else if (_Settings.IsSlopeGreaterThan && !_Settings.IsSlopeLessThan)
        {
            if (GetSlope(P1, P2) >= _Settings.SlopeGreaterThan)
            {
                SurfaceSlopeLabel.Create(SurfaceID, new Point2d(P1.X, P1.Y), new Point2d(P2.X, P2.Y), _Settings.SlopeStyleID);
            }
            if (GetSlope(P3, P4) >= _Settings.SlopeGreaterThan)
            {
                SurfaceSlopeLabel.Create(SurfaceID, new Point2d(P3.X, P3.Y), new Point2d(P4.X, P4.Y), _Settings.SlopeStyleID);
            }
            if (GetSlope(P5, P6) >= _Settings.SlopeGreaterThan)
            {
                SurfaceSlopeLabel.Create(SurfaceID, new Point2d(P5.X, P5.Y), new Point2d(P6.X, P6.Y), _Settings.SlopeStyleID);
            }
        }
        else if (!_Settings.IsSlopeGreaterThan && _Settings.IsSlopeLessThan)
        {
            if (GetSlope(P1, P2) <= _Settings.SlopeLessThan)
            {
                SurfaceSlopeLabel.Create(SurfaceID, new Point2d(P1.X, P1.Y), new Point2d(P2.X, P2.Y), _Settings.SlopeStyleID);
            }
            if (GetSlope(P3, P4) <= _Settings.SlopeLessThan)
            {
                SurfaceSlopeLabel.Create(SurfaceID, new Point2d(P3.X, P3.Y), new Point2d(P4.X, P4.Y), _Settings.SlopeStyleID);
            }
            if (GetSlope(P5, P6) <= _Settings.SlopeLessThan)
            {
                SurfaceSlopeLabel.Create(SurfaceID, new Point2d(P5.X, P5.Y), new Point2d(P6.X, P6.Y), _Settings.SlopeStyleID);
            }
        }
    }
    /// <summary>
    /// Labels each vertex at its plan location, filtered on its Z against the enabled inclusive
    /// elevation bounds. Example: with only the lower bound on at 100, vertices at Z 100 and 104.2
    /// get labels and one at 99.9 does not.
    /// </summary>
    void AddVertexLabels(TinSurfaceVertexCollection Vertices, ObjectId SurfaceID)
    {
        foreach (var v in Vertices)
        {
            // Check for settings and create according lablels
            if (!_Settings.IsElevationGreaterThan && !_Settings.IsElevationLessThan)
            {
                SurfaceElevationLabel.Create(SurfaceID, new Point2d(v.Location.X, v.Location.Y), _Settings.ElevationStyleID);
            }
            else if (_Settings.IsElevationGreaterThan && _Settings.IsElevationLessThan)
            {
                if (v.Location.Z >= _Settings.ElevationGreaterThan && v.Location.Z <= _Settings.ElevationLessThan)
                {
                    SurfaceElevationLabel.Create(SurfaceID, new Point2d(v.Location.X, v.Location.Y), _Settings.ElevationStyleID);
                }
                else { continue; }
            }
            else if (_Settings.IsElevationGreaterThan && !_Settings.IsElevationLessThan)
            {
                if (v.Location.Z >= _Settings.ElevationGreaterThan)
                {
                    SurfaceElevationLabel.Create(SurfaceID, new Point2d(v.Location.X, v.Location.Y), _Settings.ElevationStyleID);
                }
                else { continue; }
            }
            else if (!_Settings.IsElevationGreaterThan && _Settings.IsElevationLessThan)
            {
                if (v.Location.Z <= _Settings.ElevationLessThan)
                {
                    SurfaceElevationLabel.Create(SurfaceID, new Point2d(v.Location.X, v.Location.Y), _Settings.ElevationStyleID);
                }
                else { continue; }
            }
        }
    }
    /// <summary>
    /// Percent grade between P1 and P2, rounded to two decimals, as a size: the order of the points
    /// does not change it. Example: dx 3, dy 4, dz 1.5 (or -1.5) gives 1.5 / 5 * 100 = 30.
    /// </summary>
    double GetSlope(Point3d P1, Point3d P2)
    {
        double deltaX = P2.X - P1.X;
        double deltaY = P2.Y - P1.Y;
        double deltaZ = P2.Z - P1.Z;
        // The distance is measured in plan only. If both points share X and Y it is 0, and the
        // division then yields infinity, or NaN when deltaZ is also 0.
        double horizontalDistance = Math.Sqrt(Math.Pow(deltaX, 2) + Math.Pow(deltaY, 2));
        return Math.Round(Math.Abs(deltaZ / horizontalDistance) * 100, 2);
    }
    /// <summary>
    /// Prompts for a surface with the given message. Then, in one transaction, it calls
    /// RemoveOLDLables on that surface and detaches Update_labels, so later edits add no labels.
    /// Any exception, including a picked surface that is not a TIN surface, is caught and ignored.
    /// </summary>
    public void ExecuteDeleteLabels(string Message)
    {
        try
        {
            PromptEntityIdResult<Surface> entsResult = AutoCAD.Extensions.Civil.DatabaseServices.SurfaceExtensions.PickSurface(Message, FlaggedSurfaceType.AnlysisElevationOrSlopeLables);
            ObjectId<Surface> entityid = entsResult.PickedEntity;
            TransactionHelper.Wrap(ta =>
            {
            TinSurface surface = (TinSurface)ta.GetObject(entityid, OpenMode.ForWrite);
            RemoveOLDLables(ta, entityid);
            surface.Modified -= Update_labels;
            });
        }
        catch { }

    }
}
}
