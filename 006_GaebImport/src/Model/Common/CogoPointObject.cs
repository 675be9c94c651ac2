using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Runtime;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;

namespace GaebImport.Model.Common;

/// <summary>
/// this class is used for reports (GaebItemsToDatabase.cs) to get Data from a CogoPoint
/// </summary>
public class CogoPointObject : ObjectInformation
{
    #region Constructor

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="_Object"></param>
    public CogoPointObject(DBObject _Object) : base(_Object) {; }

    #endregion Constructor

    #region Methods

    /// <summary>
    /// this function gets the location of cogopoint or searches for the nearest cardinalPoint and returns the distance
    /// </summary>
    /// <returns></returns>
    public override Point3d GetLocation()
    {
        CogoPoint Obj = (CogoPoint)Object;

        // Converts 1.5 into the view's unit for the elevation tolerance.
        double maxElevation = InDocView.DocumentToCardinalViewDouble(1.5);
        double Easting = Obj.Easting;
        double Northing = Obj.Northing;

        // Searching for the the CardinalPoint based on easting and northing
        IEnumerable<CardinalPoint> query =
            from p in Doc.Points.CardinalPointCollection
            where double.Parse(p.Easting.ToString("F3")) == double.Parse(Easting.ToString("F3")) &&
                  double.Parse(p.Northing.ToString("F3")) == double.Parse(Northing.ToString("F3"))
            select p;

        // if we found more than one cardinal point
        // and their Easting and Northing are same
        // but the elevation is not the same max 1.5 meter
        // we return the cardinal point which has an elevation near to CogoPoint
        if (query.Count() > 1)
        {
            // When several cardinal points share the location, the first one within the tolerance
            // wins, not the nearest.
            foreach (CardinalPoint p in query)
            {
                double diffElevations = Math.Abs(p.Elevation - Obj.Location.Z);
                if (diffElevations <= maxElevation)
                {
                    return p.Location;
                }
            }
        }

        // Just return location of CogoPoint
        return Obj.Location;
    }

    /// <summary>
    /// This Function returns string = cogopoint
    /// </summary>
    /// <returns></returns>
    public override string GetGaebType()
    {
        return "cogopoint";
    }

    /// <summary>
    /// This function returns nothing
    /// </summary>
    /// <returns></returns>
    public override string GetMeasurements()
    {
        return string.Empty;
    }

    /// <summary>
    /// this function returns the content of cogopoint to geometry
    /// </summary>
    /// <param name="ta"></param>
    /// <param name="Type"></param>
    /// <param name="Unit"></param>
    /// <param name="elevation"></param>
    /// <returns></returns>
    public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type, string Unit,
        double elevation)
    {
        // Survey points contribute no geometry rows.
        return new List<GeometryInformation>();
    }

    /// <summary>
    /// This function returns the value -0.03
    /// </summary>
    /// <returns></returns>
    public override double GetValue()
    {
        // Every survey point adds a fixed -0.03 to the total.
        return -0.03;
    }

    /// <summary>
    /// this function returns the getReportType - cogopoint
    /// </summary>
    /// <returns></returns>
    public override string GetReportType()
    {
        return "cogopoint";
    }

    /// <summary>
    /// This function returns the layer name
    /// </summary>
    /// <returns></returns>
    public override string GetName()
    {
        return ((CogoPoint)Object).Layer;
    }

    #endregion Methods
}
