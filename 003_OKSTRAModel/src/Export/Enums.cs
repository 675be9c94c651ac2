/*
 * Enumerates drawing line entity kinds and alignment categories. AlignmentTypeMapper's values 1 to
 * 5 carry German descriptions, with Utility where AlignmentTypeGerman has VerschiedeneAchsen.
 */
using System.ComponentModel;


namespace OKSTRA.Model.Export
{
    public enum LineType
    {
        Line,
        Polyline3d,
        Polyline2d,
        Polyline,
        FeatureLine,
        Arc,
        Circle,
        Spline
    }

    public enum AlignmentTypeMapper
    {
        [Description("Mittellinienachsen")]
        Centerline = 1,

        [Description("Achsparallelen")]
        Offset = 2,

        [Description("Randachsen")]
        CurbReturn = 3,

        [Description("Utility")]
        Utility = 4,

        [Description("Gleisachsen")]
        Rail = 5
    }
}
