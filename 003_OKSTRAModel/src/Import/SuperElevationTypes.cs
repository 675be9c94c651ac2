namespace OKSTRA.Model.Import
{
    /// <summary>
    /// Same numbering as SpurMapping, so a cast between the two keeps side and position; there is
    /// no zero member here, so the axis value has no name.
    /// </summary>
    public enum SuperElevationTypes
    {
        /// <summary>
        /// 路肩外側部
        /// </summary>
        LeftOutShoulderCrossSlope = -4,

        /// <summary>
        /// 車線外側部
        /// </summary>
        LeftOutLaneCrossSlope = -3,

        /// <summary>
        /// 路肩内側部
        /// </summary>
        LeftInShoulderCrossSlope = -2,

        /// <summary>
        /// 車線内側部
        /// </summary>
        LeftInLaneCrossSlope = -1,

        /// <summary>
        /// Right side mirrors the left: each value is the positive counterpart of the matching left
        /// member.
        /// </summary>
        RightOutShoulderCrossSlope = 4,
        RightOutLaneCrossSlope = 3,
        RightInShoulderCrossSlope = 2,
        RightInLaneCrossSlope = 1,
    }
}
