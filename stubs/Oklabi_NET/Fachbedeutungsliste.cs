// Stand-in for Oklabi_NET.Fachbedeutungsliste: a state's feature list, known here by its version.
namespace Oklabi_NET
{
    public partial class Fachbedeutungsliste
    {
        internal FblVersion Version { get; private set; }

        public static Fachbedeutungsliste Erzeuge(FblVersion version) => new() { Version = version };
    }
}
