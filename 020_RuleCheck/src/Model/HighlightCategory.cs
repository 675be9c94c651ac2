/*
 * Selects which kind of temporary highlight HighlightData draws and later erases.
 */
using Autodesk.AutoCAD.Geometry;

namespace RuleCheck.Model
{
    public enum HighlightCategory
    {
        Alignment,
        Corridor,
        Arc,
        Station,
    }
}
