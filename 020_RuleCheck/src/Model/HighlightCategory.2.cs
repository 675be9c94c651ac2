namespace RuleCheck.Model
{
    /// <summary>
    /// Chooses how a result is marked when highlighted in the drawing.
    /// </summary>
    public enum HighlightCategory
    {
        Alignment,
        Station,
        Arc
    }
}
