using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;
using Autodesk.Civil.DatabaseServices;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;

namespace GaebImport.Model.Common;

/// <summary>
/// this class is used for getting Data from a circle
/// </summary>
public class CircleObject : ObjectInformation
{
    #region Constructor

    /// <summary>
    /// Normal Constructor
    /// </summary>
    /// <param name="_Object"></param>
    public CircleObject(DBObject _Object) : base(_Object) {; }

    #endregion Constructor

    #region Methods

    /// <summary>
    /// this function returns the top location point of circle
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
    /// this function return the total length of the circle
    /// </summary>
    /// <returns></returns>
    public override string GetMeasurements()
    {
        return Math.Round(((Circle)Object).Circumference, 3) + " m";
    }

    /// <summary>
    /// this function returns the content of  circle to a geometry segments
    /// </summary>
    /// <param name="ta"></param>
    /// <param name="Type"></param>
    /// <param name="Unit"></param>
    /// <param name="elevation"></param>
    /// <returns></returns>
    public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type, string Unit,
        double elevation)
    {
        List<GeometryInformation> geometryInformationList = [];

        Circle ent = (Circle)Object;

        List<SegmentInformation> Segments = [];
        // StartPoint and EndPoint of a full circle are the same location, so both lookups normally
        // return the same survey point.
        CogoPoint StartPoint = Doc.ContainsCogoPtWithLoc(ent.StartPoint);
        string Raduis = Math.Round(ent.Radius, 3).ToString();

        string startPointnumber = "";
        if (StartPoint != null)
        {
            startPointnumber = StartPoint.PointNumber.ToString();
        }

        SegmentInformation segment1 =
            new SegmentInformation(ent.StartPoint, startPointnumber, Raduis, double.NaN, "", elevation);
        Segments.Add(segment1);

        CogoPoint EndPoint = Doc.ContainsCogoPtWithLoc(ent.EndPoint);
        string endPointnumber = "";
        if (EndPoint != null)
        {
            endPointnumber = EndPoint.PointNumber.ToString();
        }

        // The circumference goes on the closing segment; e.g. radius 2 gives 12.566.
        SegmentInformation segment2 = new SegmentInformation(ent.EndPoint, endPointnumber, Raduis,
            Math.Round(ent.Circumference, 3), "", elevation);
        Segments.Add(segment2);
        SegmentInformation segment3;

        // Same three-way choice of row label as in ArcObject: blank type and unit, area unit, or
        // caller-supplied.
        if (string.IsNullOrWhiteSpace(Type) && string.IsNullOrWhiteSpace(Unit))
        {
            segment3 = new SegmentInformation(GetReportType() + ":" + ent.ObjectId.Handle.Value.ToString(),
                "Länge[m]:", Math.Round(ent.Circumference, 3), "");
        }
        else if (Unit == "Fläche[m²]")
        {
            segment3 = new SegmentInformation(GetReportType(), "Länge[m]:", Math.Round(ent.Circumference, 3), "");
        }
        else
        {
            segment3 = new SegmentInformation(Type + ":" + ent.ObjectId.Handle.Value.ToString(), Unit + ":",
                Math.Round(ent.Circumference, 3), "");
        }

        Segments.Add(segment3);
        GeometryInformation GeoInfo = new GeometryInformation(Segments);
        geometryInformationList.Add(GeoInfo);

        return geometryInformationList;
    }

    /// <summary>
    /// THis function returns the total length of Circle Limit
    /// </summary>
    /// <returns></returns>
    public override double GetValue()
    {
        return Math.Round(((Circle)Object).Circumference, 3);
    }

    /// <summary>
    /// this function returns the getReportType = Kreis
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
