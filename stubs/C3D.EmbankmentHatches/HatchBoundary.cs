// Stand-in for C3D.EmbankmentHatches.HatchBoundary: the upper (top of slope) and lower (toe) curves of an
// embankment.
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace C3D.EmbankmentHatches
{
    public partial class HatchBoundary
    {
        public List<ObjectId<Curve>> UpperCurves { get; private set; }
        public List<ObjectId<Curve>> LowerCurves { get; private set; }

        public static HatchBoundary FromUpperAndLowerCurve(List<ObjectId<Curve>> upperCurves, List<ObjectId<Curve>> lowerCurves) =>
            new HatchBoundary { UpperCurves = upperCurves, LowerCurves = lowerCurves };
    }
}
