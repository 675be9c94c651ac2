/*
 * Wraps the list of segment rows that make up the printable geometry of one object.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace GaebImport.ReportHelper.Model
{
    public class GeometryInformation
    {
        public List<SegmentInformation> SegmentInformation { get; set; }

        public GeometryInformation(List<SegmentInformation> segmentInformation)
        {
            SegmentInformation = segmentInformation;
        }
    }
}
