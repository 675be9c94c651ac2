using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using GaebImport.ReportHelper.Model;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.DatabaseServices;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;

namespace GaebImport.Model.Common;

/// <summary>
/// this class is used for is an abstract class that used by every object class
/// </summary>
public abstract partial class ObjectInformation
{
    #region Properties

    /// <summary>
    /// Gets the value of Object
    /// </summary>
    public DBObject Object { get; }

    /// <summary>
    /// Gets the value of Doc
    /// </summary>
    public CivilDocument Doc { get; }

    #endregion Properties

    #region Constructor

    /// <summary>
    /// Renusable Constructor
    /// </summary>
    /// <param name="_Object"></param>
    protected ObjectInformation(DBObject _Object)
    {
        // Always binds to the active document, not necessarily the database that owns _Object.
        Doc = CivilDocument.GetCivilDocument(Application.DocumentManager.MdiActiveDocument.Database);
        Object = _Object;
    }

    #endregion Constructor

    #region Abstract Methods

    /// <summary>
    /// Gets the location of the object.
    /// </summary>
    /// <returns></returns>
    public abstract Point3d GetLocation();

    /// <summary>
    /// Gets the measurements of the object.
    /// </summary>
    /// <returns></returns>
    public abstract string GetMeasurements();

    /// <summary>
    /// Gets the GAEB type of the object.
    /// </summary>
    /// <returns></returns>
    public abstract string GetGaebType();

    /// <summary>
    /// Gets the geometry content of the object of every entity where you can find name, type and Device of Reference.
    /// </summary>
    public abstract List<GeometryInformation> GetGeometryContent(Transaction ta, string Type = "", string Unit = "", double elevation = double.NaN);

    /// <summary>
    /// Gets the value of the object.
    /// </summary>
    /// <returns></returns>
    public abstract double GetValue();

    /// <summary>
    /// Gets the report type of the object.
    /// </summary>
    /// <returns></returns>
    public abstract string GetReportType();

    /// <summary>
    /// Gets the name of the object.
    /// </summary>
    /// <returns></returns>
    public abstract string GetName();

    #endregion Abstract Methods
}
