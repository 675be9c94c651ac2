// Stand-in for Autodesk.AutoCAD.Windows.Data.HatchPatterns: the names of the predefined hatch patterns
// the host ships (acad.pat), in file order.
namespace Autodesk.AutoCAD.Windows.Data
{
    public partial class HatchPatterns
    {
        public static HatchPatterns Instance { get; } = new HatchPatterns();
        public List<string> AllPatterns { get; } = new List<string>
        {
            "SOLID", "ANGLE", "ANSI31", "ANSI32", "ANSI33", "ANSI34", "ANSI35", "ANSI36", "ANSI37", "ANSI38",
            "AR-CONC", "AR-SAND", "BRICK", "CROSS", "DASH", "DOTS", "EARTH", "GRASS", "GRAVEL", "HONEY",
            "LINE", "NET", "NET3", "SQUARE", "STARS", "SWAMP", "TRIANG", "ZIGZAG",
        };
    }
}
