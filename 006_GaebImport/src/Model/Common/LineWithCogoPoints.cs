/*
 * Turns a drawing line into report geometry measured from one chosen end, picked by
 * ProcessingType. The constructor caches the line length. GetGeometryContent builds one geometry
 * block of three segments: the near end, the far end and a length entry. Each end is looked up as
 * a survey (Cogo) point at exactly its location; the near end may lack one, but a missing far-end
 * point throws CogoPointNotFoundException. GetValue gives zero for Start and the rounded length
 * for Ende, so ProcessingType must be set before either call.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.Civil.DatabaseServices;
using GaebImport.ReportHelper.Model;
using System.Collections.Generic;
using GaebImport.Exceptions;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.DatabaseServices;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;

namespace GaebImport.Model.Common;

/// <summary>
/// this class is used for getting Data from a oriented line
/// </summary>
public class LineWithCogoPoints : ObjectInformation
{
    #region Properites
    /// <summary>
    /// Read once from the wrapped line in the constructor; GetGeometryContent reports it rounded to
    /// three decimals.
    /// </summary>
    public double Length { get; }

    /// <summary>
    /// Chooses which end of the line GetGeometryContent treats as the first point, and whether
    /// GetValue yields zero or the length.
    /// </summary>
    public enum ByLineLocation
    {
        Start,
        Ende
    }

    /// <summary>
    /// Settable after construction; until it is assigned it holds Start, the enum's first member.
    /// </summary>
    public ByLineLocation ProcessingType { get; set; }

    #endregion Properties
    #region Constructor

    /// <summary>
    /// Renusble Constructor
    /// </summary>
    /// <param name="_Object"></param>
    public LineWithCogoPoints(DBObject _Object) : base(_Object)
    {
        // The cast throws InvalidCastException when the wrapped object is not an AutoCAD line, so
        // only line entities can be wrapped.
        Autodesk.AutoCAD.DatabaseServices.Line ent = (Autodesk.AutoCAD.DatabaseServices.Line)Object;
        Length = ent.Length;
    }

    #endregion Constructor

    #region Methods

    /// <summary>
    /// This function returns the location of orined line which will passed to shape_x_y iterator for orientation
    /// </summary>
    /// <returns></returns>
    public override Point3d GetLocation()
    {
        Autodesk.AutoCAD.DatabaseServices.Line ent = (Autodesk.AutoCAD.DatabaseServices.Line)Object;

        // Always the start point, whatever ProcessingType says.
        return ent.StartPoint;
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
    /// This function returns the total length of Line
    /// </summary>
    /// <returns></returns>
    public override string GetMeasurements()
    {
        // Reads the live line length rather than the cached Length property.
        return Math.Round(((Autodesk.AutoCAD.DatabaseServices.Line)Object).Length, 3) + " m";
    }

    /// <summary>
    /// this function returns the geometry contents of line with the cogo ponints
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

        Autodesk.AutoCAD.DatabaseServices.Line ent = (Autodesk.AutoCAD.DatabaseServices.Line)Object;
        // A value outside the two enum members matches no case, and an empty list is returned.
        switch (ProcessingType)
        {
            case ByLineLocation.Start:
            {
                // The near-end survey point is optional: without one the point number stays empty.
                CogoPoint StartPoint = Doc.ContainsCogoPtWithLoc(ent.StartPoint);

                string startPointNumber = "";
                if (StartPoint != null)
                {
                    startPointNumber = StartPoint.PointNumber.ToString();
                }

                // First segment: no radius text and a NaN distance, because no leg precedes it.
                SegmentInformation segment1 = new SegmentInformation(ent.StartPoint, startPointNumber, string.Empty,
                    double.NaN, string.Empty, elevation);
                // The far end must have a survey point at its location, or the method stops with
                // an exception.
                CogoPoint endPoint = Doc.ContainsCogoPtWithLoc(ent.EndPoint);

                string endPointNumber = "";
                if (endPoint != null)
                {
                    endPointNumber = endPoint.PointNumber.ToString();
                }
                else
                {
                    // The exception carries the near-end point number and its X;Y coordinates, or
                    // the line's start coordinates when no near-end point was found.
                    Point3d reportLocation = StartPoint?.Location ?? ent.StartPoint;
                    throw new CogoPointNotFoundException(startPointNumber,
                        reportLocation.X.ToString() + ";" + reportLocation.Y.ToString());
                }

                // The far-end segment carries a distance of 0; the length goes into the separate
                // third segment instead.
                SegmentInformation segment2 = new SegmentInformation(ent.EndPoint, endPointNumber, string.Empty, 0,
                    string.Empty, elevation);
                // Labels the length with report type and handle value, e.g. a handle value 1234
                // gives "Linie:1234", and a length of 12.34567 becomes 12.346.
                SegmentInformation segment3 = new SegmentInformation(GetReportType()+":"+((Autodesk.AutoCAD.DatabaseServices.Line)Object).ObjectId.Handle.Value.ToString(), "Länge[m]:", Math.Round(Length, 3));
                List<SegmentInformation> geoInfoList = new List<SegmentInformation>();
                geoInfoList.Add(segment1);
                geoInfoList.Add(segment2);
                geoInfoList.Add(segment3);
                GeometryInformation geometryInfo = new GeometryInformation(geoInfoList);
                geometryInformationList.Add(geometryInfo);
                break;
            }
            // Mirrors the Start case with the ends swapped: the line's end point comes first and
            // its start point is the required far end.
            case ByLineLocation.Ende:
            {
                // Despite the variable name, this looks up the line's end point, which is the near
                // end in this case.
                CogoPoint startPoint = Doc.ContainsCogoPtWithLoc(ent.EndPoint);

                string startPointNumber = "";
                if (startPoint != null)
                {
                    startPointNumber = startPoint.PointNumber.ToString();
                }

                SegmentInformation segmentInfo = new SegmentInformation(ent.EndPoint, startPointNumber, string.Empty,
                    double.NaN, string.Empty, elevation);
                CogoPoint endPoint = Doc.ContainsCogoPtWithLoc(ent.StartPoint);

                string endPointNumber = "";
                if (endPoint != null)
                {
                    endPointNumber = endPoint.PointNumber.ToString();
                }
                else
                {
                    // If the first lookup also found nothing, the line's own end point coordinates
                    // are reported instead.
                    Point3d reportLocation = startPoint?.Location ?? ent.EndPoint;
                    throw new CogoPointNotFoundException(startPointNumber,
                        reportLocation.X.ToString() + ";" + reportLocation.Y.ToString());
                }

                // The line's start point is the second segment here, with the same zero distance
                // as in the Start case.
                SegmentInformation segment2 = new SegmentInformation(ent.StartPoint, endPointNumber, string.Empty, 0,
                    string.Empty, elevation);
                SegmentInformation segment3 = new SegmentInformation(GetReportType()+":"+((Autodesk.AutoCAD.DatabaseServices.Line)Object).ObjectId.Handle.Value.ToString(), "Länge[m]:", Math.Round(Length, 3));
                List<SegmentInformation> geoInfoList = new List<SegmentInformation>();
                geoInfoList.Add(segmentInfo);
                geoInfoList.Add(segment2);
                geoInfoList.Add(segment3);
                GeometryInformation geometryInfo = new GeometryInformation(geoInfoList);
                geometryInformationList.Add(geometryInfo);
                break;
            }
        }

        // Holds exactly one geometry block, or none when ProcessingType matched no case.
        return geometryInformationList;
    }


    /// <summary>
    /// This function returns the value of oriented line
    /// </summary>
    /// <returns></returns>
    public override double GetValue()
    {
        // A Start-processed line counts as 0 and an Ende-processed one as its length, e.g.
        // 12.34567 gives 12.346.
        switch (ProcessingType)
        {
            case ByLineLocation.Start:
                return 0;
            case ByLineLocation.Ende:
                return Math.Round(((Autodesk.AutoCAD.DatabaseServices.Line)Object).Length, 3);
            default:
                return 0;
        }
    }

    /// <summary>
    /// this function returns the getReportType = Linie
    /// </summary>
    /// <returns></returns>
    public override string GetReportType()
    {
        // Also used as the prefix of the length entry in GetGeometryContent.
        return "Linie";
    }

    /// <summary>
    /// This function returns the layer name
    /// </summary>
    /// <returns></returns>
    public override string GetName()
    {
        // The layer name serves as the object name shown in labels.
        return ((Autodesk.AutoCAD.DatabaseServices.Line)Object).Layer;
    }
    #endregion Methods
}
