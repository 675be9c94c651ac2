// Stand-in for Oklabi_NET.Version: an OKSTRA version (major.minor, e.g. 2.021), compared and written as text.
namespace Oklabi_NET
{
    public partial class Version
    {
        internal int Haupt { get; private set; }
        internal int Unter { get; private set; }

        public static Version Erzeuge(int haupt, int unter) => new() { Haupt = haupt, Unter = unter };

        public bool IstGroesser(Version andere) => Haupt != andere.Haupt ? Haupt > andere.Haupt : Unter > andere.Unter;

        public bool IstKleiner(Version andere) => andere.IstGroesser(this);

        /// <summary>"2.021" for 2/21, as OKSTRA writes its versions.</summary>
        public string GibText() => $"{Haupt}.{Unter:000}";

        public Fachdatenmodell GibFachdatenmodell() => new(this);

        public void Vernichte() { }
    }
}
