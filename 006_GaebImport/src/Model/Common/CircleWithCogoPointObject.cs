using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;
using System.Collections.Generic;
using AutoCAD.Extensions.Civil.DatabaseServices;
using GaebImport.Exceptions;
using Autodesk.AutoCAD.Runtime;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;

namespace GaebImport.Model.Common;

/// <summary>
/// This Class is used to Get the Geometry from closed Circle
/// </summary>
public class CircleWithCogoPointObject : ObjectInformation
{
    #region Constructor

    /// <summary>
    /// Normal Constructor
    /// </summary>
    /// <param name="_Object"></param>
    public CircleWithCogoPointObject(DBObject _Object) : base(_Object) {; }

    /// <summary>
    /// This enum is not referenced inside this class.
    /// </summary>
    public enum ByCenterLocation
    {
        OnLocation,
        OnPlus50cmX,
        OnMinus50cmX
    }

    #endregion Constructor

    #region Methods

    /// <summary>
    /// This function returns the center location of circle limit
    /// </summary>
    /// <returns></returns>
    public override Point3d GetLocation()
    {
        return ((Circle)Object).Center;
    }

    /// <summary>
    /// This Function returns string = Linie
    /// </summary>
    /// <returns></returns>
    public override string GetGaebType()
    {
        return "Linie";
    }

/// <summary>
    /// This function returns the total length of circle
    /// </summary>
    /// <returns></returns>
    public override string GetMeasurements()
    {
        return Math.Round(((Circle)Object).Circumference, 3) + " m";
    }

    /// <summary>
    /// this function returns the contents of the circle with the cogo point object into geometry segments
    /// </summary>
    /// <param name="ta"></param>
    /// <param name="Type"></param>
    /// <param name="Unit"></param>
    /// <param name="elevation"></param>
    /// <returns></returns>
    /// <exception cref="CogoPointNotFoundException"></exception>
    public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type, string Unit,
        double elevation)
    {
        List<GeometryInformation> geometryInformationList = new List<GeometryInformation>();
        Circle ent = (Circle)Object;
        // Start GeometryInformation
        List<SegmentInformation> startSegmentList = new List<SegmentInformation>();
        // The centre is looked up exactly, but the second point is matched with a 0.3 tolerance.
        CogoPoint StartPoint = Doc.ContainsCogoPtWithLoc(ent.Center);

        string startPointNo = "";
        if (StartPoint != null)
        {
            startPointNo = StartPoint.PointNumber.ToString();
        }

        SegmentInformation segment1 = new SegmentInformation(ent.Center, startPointNo, double.NaN.ToString(),
            double.NaN, string.Empty, elevation);
        // A fixed 0.5 offset along X, with Z forced to 0 and the length set to 0.5, describes the
        // reference to the paired survey point.
        SegmentInformation segment2 = new SegmentInformation(new Point3d(ent.Center.X + 0.5, ent.Center.Y, 0),
            double.NaN.ToString(), double.NaN.ToString(), 0.5, string.Empty, elevation);
        startSegmentList.Add(segment1);
        startSegmentList.Add(segment2);
        GeometryInformation startGeoInfo = new GeometryInformation(startSegmentList);
        geometryInformationList.Add(startGeoInfo);
        // End GeometryInformation
        List<SegmentInformation> endSegmentList = new List<SegmentInformation>();
        // A missing paired point is an error rather than an empty number; the exception reports
        // the centre point, or the circle centre when no centre point exists.
        CogoPoint endPoint = Doc.ContainsCogoPtWithLocWithTolerance(new Point3d(ent.Center.X + 0.5, ent.Center.Y, 0),
            0.3);

        string endPointNo = "";
        if (endPoint != null)
        {
            endPointNo = endPoint.PointNumber.ToString();
        }
        else
        {
            Point3d reportLocation = StartPoint?.Location ?? ent.Center;
            throw new CogoPointNotFoundException(startPointNo,
                reportLocation.X.ToString() + ";" + reportLocation.Y.ToString());
        }

        SegmentInformation segment3 = new SegmentInformation(new Point3d(ent.Center.X + 0.5, ent.Center.Y, 0), endPointNo,
            double.NaN.ToString(), double.NaN, string.Empty, elevation);
        SegmentInformation segment4 = new SegmentInformation(
            GetReportType() + ":" + ent.ObjectId.Handle.Value.ToString(), "Reduktion:", 0);
        endSegmentList.Add(segment3);
        endSegmentList.Add(segment4);
        GeometryInformation endGeoInfo = new GeometryInformation(endSegmentList);
        geometryInformationList.Add(endGeoInfo);
        return geometryInformationList;
    }


    /// <summary>
    /// this one returns the double value - 0.5
    /// </summary>
    /// <returns></returns>
    public override double GetValue()
    {
        // A fixed deduction of 0.5 per object, independent of the circle's size.
        return -0.5;
    }

    /// <summary>
    /// this function returns the getReportType= Kreis
    /// </summary>
    /// <returns></returns>
    public override string GetReportType()
    {
        return "Kreis";
    }

    /// <summary>
    /// This function returns the layer name
    /// </summary>
    /// <returns></returns>
    public override string GetName()
    {
        return ((Circle)Object).Layer;
    }

    #endregion Methods
}
