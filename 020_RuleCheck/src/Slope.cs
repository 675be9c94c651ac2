/*
 * Holds left and right slope values and distances, all starting at zero.
 */
namespace RuleCheck
{
  public class Slope
  {
    public double SlopeRight { get; set; } = 0;
    public double SlopeLeft { get; set; } = 0;
    public double DistanceToLeft { get; set; } = 0;
    public double DistanceToRight { get; set; } = 0;
  }
}
