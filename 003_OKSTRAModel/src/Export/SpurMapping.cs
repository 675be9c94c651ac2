/*
 * Cross-slope position codes for export.
 */
namespace OKSTRA.Model.Export
{
    /// <summary>
    /// Sign marks the side (left negative, right positive); magnitude runs from inner lane 1 to
    /// outer shoulder 4, with zero as the axis.
    /// </summary>
    public enum SpurMapping
    { LeftOutShoulderCrossSlope = -4
    , LeftOutLaneCrossSlope = -3
    , LeftInShoulderCrossSlope = -2
    , LeftInLaneCrossSlope = -1
    , /// <summary>
      /// Achslage-Wert
      /// </summary>
      Achselage = 0
    , RightOutShoulderCrossSlope = 4
    , RightOutLaneCrossSlope = 3
    , RightInShoulderCrossSlope = 2
    , RightInLaneCrossSlope = 1 }
}
