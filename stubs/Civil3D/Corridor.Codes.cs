// Stand-in for Civil 3D's Corridor.GetPointCodes and GetShapeCodes: the codes of the points and of the
// shapes of the subassemblies applied in the corridor's regions, each once.
namespace Autodesk.Civil.DatabaseServices
{
    public partial class Corridor
    {
        private IEnumerable<CalculatedShape> AppliedShapes => Baselines.SelectMany(b => b.BaselineRegions)
            .SelectMany(r => r.AppliedAssemblies.Take(1)).SelectMany(a => a.GetAppliedSubassemblies()).SelectMany(s => s.Shapes);

        public string[] GetPointCodes() => AppliedShapes.SelectMany(s => s.CalculatedLinks).SelectMany(l => l.CalculatedPoints)
            .SelectMany(p => p.CorridorCodes).Distinct().ToArray();

        public string[] GetShapeCodes() => AppliedShapes.SelectMany(s => s.CorridorCodes).Distinct().ToArray();
    }
}
