// Stand-in for Civil 3D's Alignment.StationOffset: the station of the point's foot on the centre line and
// its offset (positive to the right); a point whose foot lies outside the alignment throws.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.Civil.DatabaseServices
{
    public partial class Alignment
    {
        public void StationOffset(double easting, double northing, ref double station, ref double offset)
        {
            var p = new Point2d(easting, northing);
            double Distance(double s) => Locate(s).Point.GetDistanceTo(p);
            // The nearest of coarse samples, refined by halving the step around it.
            int n = Math.Max(100, (int)Length);
            double best = StartingStation, step = Length / n;
            for (int i = 0; i <= n; i++)
            {
                double s = StartingStation + step * i;
                if (Distance(s) < Distance(best)) best = s;
            }
            while (step > 1e-9)
            {
                foreach (var s in new[] { best - step, best + step })
                    if (s >= StartingStation && s <= EndingStation && Distance(s) < Distance(best)) best = s;
                step /= 2;
            }
            var (point, heading) = Locate(best);
            var along = new Vector2d(Math.Cos(heading), Math.Sin(heading));
            // At either end the foot lies beyond the alignment when the point is ahead of or behind it.
            if ((best <= StartingStation + 1e-6 && (p - point).DotProduct(along) < -1e-6) || (best >= EndingStation - 1e-6 && (p - point).DotProduct(along) > 1e-6))
                throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.InvalidInput, $"The point {easting},{northing} lies beyond the alignment {Name}.");
            station = best;
            offset = (p - point).DotProduct(new Vector2d(Math.Sin(heading), -Math.Cos(heading)));
        }
    }
}
