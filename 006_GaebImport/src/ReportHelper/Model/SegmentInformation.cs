/*
 * Holds one row of geometry output as display strings. These are the point number and description,
 * coordinates rounded to three decimals, a radius text, and a numeric length. The three
 * constructors cover a row with a point, a row without coordinates, and a blank row; GetLength
 * turns a zero length into an empty cell.
 */
using System;
using Autodesk.AutoCAD.Geometry;

namespace GaebImport.ReportHelper.Model
{
    public class SegmentInformation
    {
        public string PointNumber { get; set; }
        public string PointDescription { get; set; }

        public string X { get; set; }
        public string Y { get; set; }

        public string Z { get; set; }

        public string Radius { get; set; }
        public double Length { get; set; }

        public SegmentInformation(
            Point3d point,
            string pointNumber,
            string radius,
            double length,
            string pointDescription = "",
            double elevation = Double.NaN)
        {
            // Math.Round to three places, then ToString with the current culture. For example, X =
            // 1.23456 becomes "1.235", with the decimal separator set by the thread culture.
            X = Math.Round(point.X, 3).ToString();
            Y = Math.Round(point.Y, 3).ToString();
            // Elevation defaults to NaN, meaning none was passed, and then Z comes from the point
            // itself.
            if (!Double.IsNaN(elevation))
            {
                Z = Math.Round(elevation, 3).ToString();
            }
            else
            {
                Z = Math.Round(point.Z, 3).ToString();
            }
            PointNumber = pointNumber;
            PointDescription = pointDescription;
            Radius = radius;
            // A NaN length is stored as 0, which GetLength later prints as an empty string.
            if (Double.IsNaN(length))
            {
                Length = 0;
            }
            else
            {
                Length = length;
            }
        }

        /// <summary>
        /// Row without a location: all coordinate strings are empty, and NaN lengths are again
        /// stored as 0.
        /// </summary>
        public SegmentInformation(
            string pointNumber,
            string radius,
            double length,
            string pointDescription = "")
        {
            X = "";
            Y = "";
            Z = "";
            PointNumber = pointNumber;
            PointDescription = pointDescription;
            Radius = radius;
            if (Double.IsNaN(length))
            {
                Length = 0;
            }
            else
            {
                Length = length;
            }
        }
        /// <summary>
        /// Blank row: PointNumber is "." rather than empty, and Length keeps its default 0.
        /// </summary>
        public SegmentInformation()
        {
            X = "";
            Y = "";
            Z = "";
            PointNumber = ".";
            PointDescription = "";
            Radius = "";
        }

        /// <summary>
        /// Both a real zero and a NaN stored as 0 yield an empty string. Any other value uses the
        /// default double format; for example, 12.5 gives "12.5".
        /// </summary>
        public string GetLength()
        {
            string NewLength = "";
            if(Length == 0)
            {
                NewLength = "";
            }
            else
            {
                NewLength = Length.ToString();
            }
            return NewLength;
        }

    }
}
