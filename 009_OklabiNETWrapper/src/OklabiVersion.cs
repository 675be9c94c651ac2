namespace Oklabi.NET.Wrapper
{
    /// <summary>
    /// Versions of the class library. As the upper bound of a version tag, V2022_0 takes in every
    /// supported version (2.017 to 2.021).
    /// </summary>
    public static class OklabiVersion
    {
        public const string V2022_0 = "2022.0";
    }
}
