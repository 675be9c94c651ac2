/*
 * Holds the maximum and minimum grade and elevation of a surface as plain settable values.
 */
using Autodesk.Civil.DatabaseServices;

namespace SurfaceOffset.Helpers
{
    public class SurfaceProperties
    {
        public double MaxGrade { get; set; }
        public double MinGrade { get; set; }
        public double MaxElevation { get; set; }
        public double MinElevation { get; set; }
    }
}
