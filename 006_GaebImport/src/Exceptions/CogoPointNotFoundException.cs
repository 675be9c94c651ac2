using System;

namespace GaebImport.Exceptions
{
    /// <summary>
    /// Thrown where a geometry needs a Cogo point at a vertex and none is there: the number and
    /// location ("x;y") of the point it was looked for from.
    /// </summary>
    public class CogoPointNotFoundException : Exception
    {
        public string PointNumber { get; }
        public string Location { get; }

        public CogoPointNotFoundException(string pointNumber, string location)
            : base($"Cogo point not found after point {pointNumber} at {location}.")
        {
            PointNumber = pointNumber;
            Location = location;
        }
    }
}
