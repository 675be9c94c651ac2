/*
 * Declares two integer-backed enums: alignment element kinds with the fixed codes 1, 2 and 12, and
 * alignment categories numbered 1 to 5.
 */
using System;
using Oklabi.NET.Wrapper;

namespace OKSTRA.Model.CivilHelper
{
    #region Convert with .NET
    public enum OkstraAlignmentEntityType
    {
        Gerade = 1,
        Kreisbogen = 2,
        Klothoide = 12,
    }

    public enum AlignmentTypeGerman
    {
        Mittellinienachsen=1,
        Achsparallelen = 2,
        Randachsen = 3,
        VerschiedeneAchsen = 4,
        Gleisachsen = 5,
    }
    #endregion Convert with .NET
}
