// Stand-in for the paired relations of the Oklabi_NET object kinds: each relation with the one that points back
// (Gegenrelation), as Daten/Relationen.csv lists them for the kinds the parts write and read.
namespace Oklabi_NET
{
    public partial class Objektart
    {
        /// <summary>(kind, relation, kind related to) to the relation back, both ways from each line.</summary>
        private static readonly Dictionary<(string, string, string), string> Gegenrelationen = Lies("Relationen.csv")
            .SelectMany(z => new[] { ((z[0], z[1], z[2]), z[3]), ((z[2], z[3], z[0]), z[1]) }).ToDictionary(p => p.Item1, p => p.Item2);

        /// <summary>The relation by which an object of the kind <paramref name="ziel"/> points back; null for other properties.</summary>
        internal string Gegenrelation(string relation, Objektart ziel) => Gegenrelationen.GetValueOrDefault((Name, relation, ziel.Name));
    }
}
