using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;

namespace GaebImport.Model.Common;

/// <summary>
/// This Class is used for getting Data from a 3D Face
/// </summary>
public class _3dFace : ObjectInformation
{
    #region Constructor

    /// <summary>
    /// Renusble Constructor
    /// </summary>
    /// <param name="_Object"></param>
    public _3dFace(DBObject _Object) : base(_Object) {; }

    #endregion Constructor

    #region Methods

    /// <summary>
    /// this function returns the Top location of 3D Face
    /// </summary>
    /// <returns></returns>
    public override Point3d GetLocation()
    {
        // The wrapped object is cast to Polyline, so anything else passed in fails with an
        // InvalidCastException here and in every other member.
        return ((Polyline)Object).StartPoint;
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
    /// This function returns the total area of the 3D Face
    /// </summary>
    /// <returns></returns>
    public override string GetMeasurements()
    {
        // Rounded to three decimals before the unit is appended, e.g. an area of 12.34567 gives
        // "12.346 m²".
        return Math.Round(((Polyline)Object).Area, 3) + " m²";
    }

    /// <summary>
    /// this function returns the content of 3dFace to a Geometry segment
    /// </summary>
    /// <param name="ta"></param>
    /// <param name="Type"></param>
    /// <param name="Unit"></param>
    /// <param name="elevation"></param>
    /// <returns></returns>
    public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type, string Unit, double elevation)
    {
        List<GeometryInformation> GeometryInformationList = new List<GeometryInformation>();

        Polyline ent = (Polyline)Object;

        // Get All Points
        List<SegmentInformation> Segments = new List<SegmentInformation>();
        // A vertex without a survey point at its location gets no point number and the caller's
        // elevation, as in the polyline classes.
        CogoPoint StartPoint = Doc.ContainsCogoPtWithLoc(ent.GetPoint3dAt(0));
        CogoPoint point2 = Doc.ContainsCogoPtWithLoc(ent.GetPoint3dAt(1));
        CogoPoint point3 = Doc.ContainsCogoPtWithLoc(ent.GetPoint3dAt(2));
        CogoPoint point4 = Doc.ContainsCogoPtWithLoc(ent.GetPoint3dAt(3));
        CogoPoint EndPoint = Doc.ContainsCogoPtWithLoc(ent.EndPoint);

        // The first vertex takes the caller's elevation, while the others take the matching survey
        // point's Z; all of them are negated.
        Segments.Add(new(ent.GetPoint3dAt(0), StartPoint?.PointNumber.ToString() ?? "", double.NaN.ToString(), double.NaN, string.Empty, elevation * -1));
        Segments.Add(new(ent.GetPoint3dAt(1), point2?.PointNumber.ToString() ?? "", double.NaN.ToString(), double.NaN, string.Empty, (point2?.Location.Z ?? elevation) * -1));
        Segments.Add(new(ent.GetPoint3dAt(2), point3?.PointNumber.ToString() ?? "", double.NaN.ToString(), double.NaN, string.Empty, (point3?.Location.Z ?? elevation) * -1));
        Segments.Add(new(ent.GetPoint3dAt(3), point4?.PointNumber.ToString() ?? "", double.NaN.ToString(), double.NaN, string.Empty, (point4?.Location.Z ?? elevation) * -1));
        Segments.Add(new(ent.EndPoint, EndPoint?.PointNumber.ToString() ?? "", double.NaN.ToString(), double.NaN, string.Empty, (EndPoint?.Location.Z ?? elevation) * -1));
        // The area is appended as a trailing segment after the five point segments.
        Segments.Add(new(string.Empty, string.Empty, ent.Area));
        GeometryInformation GeoInfo = new GeometryInformation(Segments);
        GeometryInformationList.Add(GeoInfo);
        return GeometryInformationList;
    }

    /// <summary>
    /// THis function returns the area value of 3D Face
    /// </summary>
    /// <returns></returns>
    public override double GetValue()
    {
        return Math.Round(((Polyline)Object).Area, 3);
    }

    /// <summary>
    /// this function returns the getReportType = 3D Fläche
    /// </summary>
    /// <returns></returns>
    public override string GetReportType()
    {
        return "3D Fläche";
    }

    /// <summary>
    /// This function returns the layer name
    /// </summary>
    /// <returns></returns>
    public override string GetName()
    {
        return ((Polyline)Object).Layer;
    }
    #endregion Methods
}
