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
/// This Class is used for getting Data from a arc
/// </summary>
public class ArcObject : ObjectInformation
{
    #region Constructor

    /// <summary>
    /// Renusble Constructor
    /// </summary>
    /// <param name="_Object"></param>
    public ArcObject(DBObject _Object) : base(_Object) {; }

    #endregion Constructor

    #region Methods

    /// <summary>
    /// this function returns the Top location of arc
    /// </summary>
    /// <returns></returns>
    public override Point3d GetLocation()
    {
        // Uses the arc's midpoint by length for the label; the extents-centre branch is reached
        // only if the arc reports itself as closed.
        Arc ent = (Arc)Object;
        Point3d Location = new();
        if (!ent.Closed)
        {
            Location = ent.GetPointAtDist(ent.Length / 2);
        }
        else
        {
            Extents3d EX = ent.GeometricExtents;
            Vector3d vector = EX.MinPoint.GetVectorTo(EX.MaxPoint);
            // Centre of the bounding box: min (0,0) and max (4,2) give (2,1).
            Location = EX.MinPoint + (vector * 0.5);
        }
        return Location;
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
    /// This function returns the total length of arc
    /// </summary>
    /// <returns></returns>
    public override string GetMeasurements()
    {
        return Math.Round(((Arc)Object).Length, 3) + " m";
    }

    /// <summary>
    /// Retrieves the content of the arc object as geometry information.
    /// </summary>
    /// <param name="ta">The transaction.</param>
    /// <param name="Type">The type of geometry information.</param>
    /// <param name="Unit">The unit of geometry information.</param>
    /// <param name="elevation">The elevation of the geometry.</param>
    /// <returns>A list of geometry information objects for the arc.</returns>
    public override List<GeometryInformation> GetGeometryContent(Transaction ta, string Type, string Unit,
        double elevation)
    {
        var geometryInformationList = new List<GeometryInformation>();

        var ent = (Arc)Object;

        var segments = new List<SegmentInformation>();
        var startPoint = Doc.ContainsCogoPtWithLoc(ent.StartPoint);
        // The radius is kept as a three-decimal string, and both point segments carry the same
        // value.
        var radius = Math.Round(ent.Radius, 3).ToString();
        var startPointNumber = "";
        if (startPoint != null)
        {
            startPointNumber = startPoint.PointNumber.ToString();
        }

        var startPointSegment = new SegmentInformation(ent.StartPoint, startPointNumber, radius, double.NaN, "",
            elevation);
        segments.Add(startPointSegment);

        var endPoint = Doc.ContainsCogoPtWithLoc(ent.EndPoint);
        var endPointNumber = "";
        if (endPoint != null)
        {
            endPointNumber = endPoint.PointNumber.ToString();
        }

        // The length goes only on the end segment, so the start segment's NaN marks "no length
        // yet".
        var endPointSegment = new SegmentInformation(ent.EndPoint, endPointNumber, radius, Math.Round(ent.Length, 3), "",
            elevation);
        segments.Add(endPointSegment);

        SegmentInformation lengthSegment;
        // With both Type and Unit blank, the row is keyed by report type plus handle with a length
        // unit; the area unit drops the handle; otherwise the caller's type and unit are used.
        if (string.IsNullOrWhiteSpace(Type) && string.IsNullOrWhiteSpace(Unit))
        {
            lengthSegment = new SegmentInformation(GetReportType() + ":" + ent.ObjectId.Handle.Value.ToString(),
                "Länge[m]:", Math.Round(ent.Length, 3), "");
        }
        else if (Unit == "Fläche[m²]")
        {
            lengthSegment = new SegmentInformation(GetReportType(), "Länge[m]:", Math.Round(ent.Length, 3), "");
        }
        else
        {
            lengthSegment = new SegmentInformation(Type + ":" + ent.ObjectId.Handle.Value.ToString(), Unit + ":",
                Math.Round(ent.Length, 3), "");
        }

        segments.Add(lengthSegment);

        var geoInfo = new GeometryInformation(segments);
        geometryInformationList.Add(geoInfo);

        return geometryInformationList;
    }


    /// <summary>
    /// This Function returns the Arc value
    /// </summary>
    /// <returns></returns>
    public override double GetValue()
    {
        return Math.Round(((Arc)Object).Length, 3);
    }

    /// <summary>
    /// this function returns the getReportType = Bogen
    /// </summary>
    /// <returns></returns>
    public override string GetReportType()
    {
        return "Bogen";
    }

    /// <summary>
    /// This function returns the layer name
    /// </summary>
    /// <returns></returns>
    public override string GetName()
    {
        return ((Arc)Object).Layer;
    }

    #endregion Methods
}
