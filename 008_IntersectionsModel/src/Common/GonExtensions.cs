namespace Intersections.Model.Common
{
    public static class GonExtensions
    {
        /// <summary>Radians to gon, rounded to 3 decimals, as CivilHelper.ConvertToGon.</summary>
        public static double ConvertToGon(this double radian) => CivilHelper.ConvertToGon(radian);
    }
}
