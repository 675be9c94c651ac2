/*
 * Kinds of alignment elements: line, arc and spiral.
 */
namespace RuleCheck.Model
{
    public enum ElementType
    {
        AlignmentLine,
        AlignmentArc,
        AlignmentSpiral,
    }
}
