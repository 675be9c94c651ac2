using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;

namespace GaebImport.Model.Common;

/// <summary>
/// This Class is used for getting Data from a arrow
/// </summary>
public class ArrowObject : ObjectInformation
{
    #region Constructor

    /// <summary>
    /// Renusble Constructor
    /// </summary>
    /// <param name="_Object"></param>
    public ArrowObject(DBObject _Object) : base(_Object) { }

    #endregion Constructor

    #region Methods

    /// <summary>
    /// this function returns the Top location of arrow
    /// </summary>
    /// <returns></returns>
    public override Point3d GetLocation()
    {
        BlockReference ent = (BlockReference)Object;
        Point3d p1 = ent.Position;
        // A second point one unit north gives the arrow a two-point geometry, and the label sits
        // halfway, 0.5 above the insertion point.
        Point3d p2 = new(p1.X, p1.Y + 1, p1.Z);
        return GetMidPointFromTwoPoints.GetMidPoint(p1, p2);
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
    /// This function returns string
    /// </summary>
    /// <returns></returns>
    public override string GetMeasurements()
    {
        return "VE";
    }

    /// <summary>
    /// this function returns the contents of the arrow object into a geometry block.
    /// </summary>
    /// <param name="ta"></param>
    /// <param name="Type"></param>
    /// <param name="Unit"></param>
    /// <param name="elevation"></param>
    /// <returns></returns>
    public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type, string Unit,
        double elevation)
    {
        List<GeometryInformation> GeometryInformationList = [];

        BlockReference ent = (BlockReference)Object;


        List<SegmentInformation> Segments =
        [
            new(ent.Position, double.NaN.ToString(), double.NaN.ToString(), double.NaN, string.Empty, elevation),
            new(new(ent.Position.X, ent.Position.Y + 1, ent.Position.Z), double.NaN.ToString(), double.NaN.ToString(),
                double.NaN, string.Empty, elevation)
        ];
        GeometryInformation GeoInfo = new GeometryInformation(Segments);
        GeometryInformationList.Add(GeoInfo);

        return GeometryInformationList;
    }

    /// <summary>
    /// this function returns the length value 1 of arrow
    /// </summary>
    /// <returns></returns>
    public override double GetValue()
    {
        // Arrows are counted per piece ("VE"), so each one adds exactly 1.
        return 1;
    }

    /// <summary>
    /// this function returns the getReportType = Pfeil
    /// </summary>
    /// <returns></returns>
    public override string GetReportType()
    {
        return "Pfeil";
    }

    /// <summary>
    /// This function returns the layer name
    /// </summary>
    /// <returns></returns>
    public override string GetName()
    {
        return ((BlockReference)Object).Layer;
    }

    #endregion Methods
}
