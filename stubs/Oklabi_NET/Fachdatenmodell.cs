// Stand-in for Oklabi_NET.Fachdatenmodell: the OKSTRA data model of one version (namespace and schema file).
namespace Oklabi_NET
{
    public partial class Fachdatenmodell
    {
        private readonly Version _version;

        internal Fachdatenmodell(Version version) => _version = version;

        /// <summary>The XML namespace of the version, e.g. http://schema.okstra.de/2021/okstra for 2.021.</summary>
        internal string Namensraum => $"http://schema.okstra.de/{2000 + _version.Unter}/okstra";

        /// <summary>The schema location is where a local copy of the XSD would lie (none ships with the stand-in).</summary>
        public string GibEigenschaft(eModelleigenschaft eigenschaft, Version version) => eigenschaft switch
        {
            eModelleigenschaft.SCHEMA_LOCATION => Path.Combine(AppContext.BaseDirectory, "Oklabi_NET", "schema", (2000 + version.Unter).ToString(), "okstra.xsd"),
            eModelleigenschaft.TARGET_NAMESPACE_ENCODING => new Fachdatenmodell(version).Namensraum,
            _ => throw new ArgumentOutOfRangeException(nameof(eigenschaft)),
        };
    }
}
