namespace BusBay.Model.Common
{
    // Stored and passed as ints (extension dictionary, Settings), so the member order is their value.

    /// <summary>The side of the main alignment the bay lies on.</summary>
    public enum Side { Left, Right }

    /// <summary>Inward keeps the bay type as defined; OppositeDirection mirrors it along the alignment.</summary>
    public enum Direction { Inward, OppositeDirection }

    public enum YesNO { Yes, No }
}
