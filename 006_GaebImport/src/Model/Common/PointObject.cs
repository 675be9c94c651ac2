using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using GaebImport.ReportHelper.Model;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;

namespace GaebImport.Model.Common;

/// <summary>
/// this class is used for getting data from the point
/// </summary>
public class PointObject : ObjectInformation
{
    #region Constructor

    /// <summary>
    /// Renusble Constructor
    /// </summary>
    /// <param name="_Object"></param>
    public PointObject(DBObject _Object) : base(_Object) {; }

    #endregion Constructor

    #region Methods

    /// <summary>
    /// this function returns the location point of point object
    /// </summary>
    /// <returns></returns>
    public override Point3d GetLocation()
    {
        return ((DBPoint)Object).Position;
    }

    /// <summary>
    /// This Function returns string = point
    /// </summary>
    /// <returns></returns>
    public override string GetGaebType()
    {
        return "Point";
    }

    /// <summary>
    /// THis function returns the string Punkt Object
    /// </summary>
    /// <returns></returns>
    public override string GetMeasurements()
    {
        return "Punkt Object";
    }

    /// <summary>
    /// this function returns the contenct of pointer object to a geometry segments
    /// </summary>
    /// <param name="ta"></param>
    /// <param name="Type"></param>
    /// <param name="Unit"></param>
    /// <param name="elevation"></param>
    /// <returns></returns>
    public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type, string Unit,
        double elevation)
    {
        List<GeometryInformation> geometryInformationList = new List<GeometryInformation>();

        DBPoint db = (DBPoint)Object;

        List<SegmentInformation> Segments =
        [
            new(db.Position, double.NaN.ToString(), double.NaN.ToString(), double.NaN, string.Empty, elevation),
            new(new Point3d(db.Position.X, db.Position.Y + 0.5, db.Position.Z), double.NaN.ToString(),
                double.NaN.ToString(), double.NaN, string.Empty, elevation),
            new(GetReportType(), 1)
        ];
        GeometryInformation GeoInfo = new GeometryInformation(Segments);
        geometryInformationList.Add(GeoInfo);
        return geometryInformationList;
    }

    /// <summary>
    /// This function returns the count
    /// </summary>
    /// <returns></returns>
    public override double GetValue()
    {
        return 1;
    }

    /// <summary>
    /// This function returns the getReportType = Punkt
    /// </summary>
    /// <returns></returns>
    public override string GetReportType()
    {
        return "Punkt";
    }

    /// <summary>
    /// This function returns the Layer name
    /// </summary>
    /// <returns></returns>
    public override string GetName()
    {
        return ((DBPoint)Object).Layer;
    }

    #endregion Methods
}
