using System;

namespace OKSTRA.Model.CivilHelper
{
    // Simple class for converting angles between AutoCAD and Okstra
    public class AngleConverter
    {
       /// <summary>
       /// Angles are in radians, so PI is 180 degrees and TWO_PI a full turn.
       /// </summary>
       private const double PI = 3.141592653589793;
       private const double TWO_PI = 2.0 * 3.141592653589793;

        // Convert OkSTRA angle to AutoCAD angle
        public static double OkSTRAtoAutoCAD(double okstraAngle)
        {
            // Only negative angles are shifted, so -PI/2 becomes 3*PI/2; the result lies in 0 to
            // TWO_PI when the input lies in -PI to PI.
            if (okstraAngle < 0.0)
            {
                return okstraAngle + TWO_PI;
            }
            return okstraAngle;
        }

        // Convert AutoCAD angle to OkSTRA angle
        public static double AutoCADtoOkSTRA(double autoCADAngle)
        {
            // Normalize if greater than PI (180 degrees)
            if (autoCADAngle > PI)
            {
                // Angles above PI wrap to the negative side, e.g. 3*PI/2 becomes -PI/2; exactly PI
                // stays PI.
                return autoCADAngle - TWO_PI;
            }
            return autoCADAngle;
        }
    }
}
