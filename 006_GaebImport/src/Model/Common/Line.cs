using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;
using Autodesk.AutoCAD.Runtime;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;

namespace GaebImport.Model.Common;

/// <summary>
/// this class is used for getting data from the line
/// </summary>
public class Line : ObjectInformation
{
    #region Constructor

    /// <summary>
    /// Renusable Constructor
    /// </summary>
    /// <param name="_Object"></param>
    public Line(DBObject _Object) : base(_Object) {; }

    #endregion Constructor

    #region Methods
    /// <summary>
    /// this function return the START Location of line
    /// </summary>
    /// <returns></returns>
    public override Point3d GetLocation()
    {
        return ((Autodesk.AutoCAD.DatabaseServices.Line)Object).StartPoint;
    }

    /// <summary>
    /// this function returns string = Linie
    /// </summary>
    /// <returns></returns>
    public override string GetGaebType()
    {
        return "Linie";
    }

    /// <summary>
    /// this function returns the total length of line
    /// </summary>
    /// <returns></returns>
    public override string GetMeasurements()
    {
        return Math.Round(((Autodesk.AutoCAD.DatabaseServices.Line)Object).Length, 3) + " m";
    }

    /// <summary>
    /// this function returns the content of line to the geometry block
    /// </summary>
    /// <param name="ta"></param>
    /// <param name="Type"></param>
    /// <param name="Unit"></param>
    /// <param name="elevation"></param>
    /// <returns></returns>
    public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type, string Unit,
        double elevation)
    {
        List<GeometryInformation> GeometryInformationList = new List<GeometryInformation>();

        Autodesk.AutoCAD.DatabaseServices.Line ent = (Autodesk.AutoCAD.DatabaseServices.Line)Object;

        // Get All Points
        List<SegmentInformation> Segments = new List<SegmentInformation>();
        // Either end may lack a survey point; its number is then left empty instead of throwing.
        CogoPoint StartPoint = Doc.ContainsCogoPtWithLoc(ent.StartPoint);
        CogoPoint EndPoint = Doc.ContainsCogoPtWithLoc(ent.EndPoint);

        string startNumber = "";
        if (StartPoint != null)
        {
            startNumber = StartPoint.PointNumber.ToString();
        }

        string endNumber = "";
        if (EndPoint != null)
        {
            endNumber = EndPoint.PointNumber.ToString();
        }

        Segments.Add(new(ent.StartPoint, startNumber, double.NaN.ToString(), double.NaN, string.Empty, elevation));
        Segments.Add(new(ent.EndPoint, endNumber, double.NaN.ToString(), Math.Round(ent.Length, 3), string.Empty,
            elevation));
        GeometryInformation GeoInfo = new GeometryInformation(Segments);
        GeometryInformationList.Add(GeoInfo);
        return GeometryInformationList;
    }

    /// <summary>
    /// this function returns the length of line
    /// </summary>
    /// <returns></returns>
    public override double GetValue()
    {
        return Math.Round(((Autodesk.AutoCAD.DatabaseServices.Line)Object).Length, 3);
    }

    /// <summary>
    /// this function returns the getReportType = Linie
    /// </summary>
    /// <returns></returns>
    public override string GetReportType()
    {
        return "Linie";
    }

    /// <summary>
    /// This function returns the layer name
    /// </summary>
    /// <returns></returns>
    public override string GetName()
    {
        return ((Autodesk.AutoCAD.DatabaseServices.Line)Object).Layer;
    }

    #endregion Methods
}
