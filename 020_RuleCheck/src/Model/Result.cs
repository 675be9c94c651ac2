/*
 * Represents one row of a test's output. It holds display strings for the station, up to six
 * values and a difference, plus the numeric station. MinPoint and MaxPoint bound the spot to zoom
 * to, and highlightData is an optional highlight. Each SetMinAndMaxPoint overload derives those
 * two points from alignment, profile or corridor geometry, and falls back to the origin for both
 * when the library call throws.
 */
using System;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.AutoCAD.Colors;

namespace RuleCheck.Model;

public class Result : IDisposable
{
  public string ID { get; set; }
  public string Station { get; set; }
  public string Value { get; set; }
  public string Value2 { get; set; }
  public string Value3 { get; set; }
  public string Value4 { get; set; }
  public string Value5 { get; set; }
  public string Value6 { get; set; }

  public string Difference { get; set; }
  public double StationValue { get; set; }

  public Point3d MaxPoint { get; set; }
  public Point3d MinPoint { get; set; }

  public string GraphicalZoomValue { get; set; }
  public string GraphicalZoomValue1 { get; set; }

  public HighlightData highlightData { get; set; }

  public string WidthID { get; set; }

  /// <summary>
  /// Every display string starts empty rather than null, so report code can print a fresh Result
  /// without checks.
  /// </summary>
  public Result()
  {
    WidthID = "50";
    Station = "";
    Value = "";
    Value2 = "";
    Value3 = "";
    Value4 = "";
    Value5 = "";
    Value6 = "";
    StationValue = 0;
    Difference = "";
  }

  public void SetMinAndMaxPointForAlignment(Alignment Alignment, double startStation, double endstation)
  {
    try
    {
      double Northing = 0;
      double Easting = 0;
      // Offset 0 places both points on the alignment centreline. The two ref values go into
      // Point3d in the order PointLocation returns them.
      Alignment.PointLocation(startStation, 0, ref Northing, ref Easting);
      var startPoint = new Point3d(Northing, Easting, 0);
      double Northing2 = 0;
      double Easting2 = 0;
      Alignment.PointLocation(endstation, 0, ref Northing2, ref Easting2);
      var endPoint = new Point3d(Northing2, Easting2, 0);

      MinPoint = startPoint;
      MaxPoint = endPoint;
    }
    catch
    {
      MinPoint = Point3d.Origin;
      MaxPoint = Point3d.Origin;
      return;
    }
  }

  /// <summary>
  /// This overload only lifts the two 2D points to z = 0.
  /// </summary>
  public void SetMinAndMaxPointForAlignment(Point2d startStation, Point2d endstation)
  {
    try
    {
      MinPoint = new Point3d(startStation.X, startStation.Y, 0);
      MaxPoint = new Point3d(endstation.X, endstation.Y, 0);
    }
    catch
    {
      MinPoint = Point3d.Origin;
      MaxPoint = Point3d.Origin;
      return;
    }
  }

  /// <summary>
  /// Converts the entity's start and end station and elevation into drawing coordinates inside the
  /// profile view. The box then frames the element on the view's grid, not in plan.
  /// </summary>
  public void SetMinAndMaxPointForProfile(ProfileView PV, ProfileEntity Entity)
  {
    try
    {
      double Northing = 0;
      double Easting = 0;
      PV.FindXYAtStationAndElevation(Entity.StartStation, Entity.StartElevation, ref Northing, ref Easting);
      var startPoint = new Point3d(Northing, Easting, 0);
      double Northing2 = 0;
      double Easting2 = 0;
      PV.FindXYAtStationAndElevation(Entity.EndStation, Entity.EndElevation, ref Northing2, ref Easting2);
      var endPoint = new Point3d(Northing2, Easting2, 0);

      MinPoint = startPoint;
      MaxPoint = endPoint;
    }
    catch
    {
      MinPoint = Point3d.Origin;
      MaxPoint = Point3d.Origin;
      return;
    }
  }
  public void SetMinAndMaxPointForCorridor(Autodesk.Civil.DatabaseServices.Alignment alignment, double Station)
  {
    try
    {
      double Northing = 0;
      double Easting = 0;
      // Both points share one station, at offsets +2 and −2. For example, station 120 gives a
      // 4-unit line across the alignment at 120.
      alignment.PointLocation(Station, 2, ref Northing, ref Easting);
      var startPoint = new Point3d(Northing, Easting, 0);
      double Northing2 = 0;
      double Easting2 = 0;
      alignment.PointLocation(Station, -2, ref Northing2, ref Easting2);
      var endPoint = new Point3d(Northing2, Easting2, 0);

      MinPoint = startPoint;
      MaxPoint = endPoint;
    }
    catch
    {
      MinPoint = Point3d.Origin;
      MaxPoint = Point3d.Origin;
      return;
    }
  }
  /// <summary>
  /// Computes exactly what the station-range alignment overload does, with both points on the
  /// centreline.
  /// </summary>
  public void SetMinAndMaxPointForCorridor(Autodesk.Civil.DatabaseServices.Alignment alignment, double StartStation, double EndStation)
  {
    try
    {
      double Northing = 0;
      double Easting = 0;
      alignment.PointLocation(StartStation, 0, ref Northing, ref Easting);
      var startPoint = new Point3d(Northing, Easting, 0);
      double Northing2 = 0;
      double Easting2 = 0;
      alignment.PointLocation(EndStation, 0, ref Northing2, ref Easting2);
      var endPoint = new Point3d(Northing2, Easting2, 0);

      MinPoint = startPoint;
      MaxPoint = endPoint;
    }
    catch
    {
      MinPoint = Point3d.Origin;
      MaxPoint = Point3d.Origin;
      return;
    }
  }
  /// <summary>
  /// Expects highlightData to be set, because it is dereferenced without a null check. Disposing it
  /// also disposes the alignment it holds.
  /// </summary>
  public void Dispose()
  {
    this.MaxPoint = new Point3d();
    highlightData.Dispose();
  }
}
