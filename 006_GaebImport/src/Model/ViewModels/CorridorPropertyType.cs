/*
 * Kinds of corridor items, from the whole corridor down to point, line and shape codes.
 */
namespace GaebImport.Model.ViewModels
{
    public enum CorridorPropertyType
    {
        Corridor,
        BaseLine,
        Region,
        Assembly,
        Subassembly,
        PointCode,
        LineCode,
        ShapeCode
    }
}
