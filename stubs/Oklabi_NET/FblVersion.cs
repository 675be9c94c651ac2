// Stand-in for Oklabi_NET.FblVersion: the version of a state's feature list (Fachbedeutungsliste).
namespace Oklabi_NET
{
    public partial class FblVersion
    {
        private string _bundesland;
        private int _haupt, _unter;

        public static FblVersion Erzeuge(int hauptversion, int unterversion, string bundesland) =>
            new() { _haupt = hauptversion, _unter = unterversion, _bundesland = bundesland };

        public string GibBundesland() => _bundesland;
        public int GibHauptversion() => _haupt;
        public int GibUnterversion() => _unter;
    }
}
