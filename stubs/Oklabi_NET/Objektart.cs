// Stand-in for Oklabi_NET.Objektart: an OKSTRA object kind or key table of a version. The key tables (Kennung,
// Langtext) and the multi-valued properties of the object kinds come from the data files in Daten/.
using System.Reflection;

namespace Oklabi_NET
{
    public partial class Objektart
    {
        private static readonly Dictionary<string, List<string[]>> Tabellen = Lies("Schluesseltabellen.csv")
            .GroupBy(z => z[0]).ToDictionary(g => g.Key, g => g.ToList());
        private static readonly HashSet<string> MehrwertigeEigenschaften = Lies("Objektarten.csv").Select(z => z[0] + "." + z[1]).ToHashSet();
        private static readonly Dictionary<string, Objektart> Arten = new();

        private List<Fachobjekt> _eintraege;

        private Objektart(string name) => Name = name;

        internal string Name { get; }

        internal bool IstSchluesseltabelle => Tabellen.ContainsKey(Name);

        internal bool IstMehrwertig(string eigenschaft) => MehrwertigeEigenschaften.Contains(Name + "." + eigenschaft);

        /// <summary>The key tables are the same in every supported version, so one kind serves all.</summary>
        public static Objektart Gib(string name, Version version)
        {
            ArgumentException.ThrowIfNullOrEmpty(name);
            lock (Arten)
            {
                if (!Arten.TryGetValue(name, out var art))
                    Arten[name] = art = new Objektart(name);
                return art;
            }
        }

        /// <summary>The entries of a key table (each with Kennung and Langtext); none for an object kind.</summary>
        public AnyType GibEintraege()
        {
            var eintraege = new AnyType { Mehrwertig = true };
            eintraege.Werte.AddRange(Eintraege());
            return eintraege;
        }

        public Fachobjekt GibEintrag(string kennung) =>
            Eintraege().FirstOrDefault(e => e.Gib("Kennung").Gib_Text() == kennung)
            ?? throw new ArgumentException($"The key table {Name} has no entry {kennung}.");

        private List<Fachobjekt> Eintraege()
        {
            lock (this)
                return _eintraege ??= (Tabellen.TryGetValue(Name, out var zeilen) ? zeilen : new()).Select(z =>
                {
                    var eintrag = new Fachobjekt(this);
                    eintrag.Setze("Kennung", AnyType.Erzeuge(z[1]));
                    eintrag.Setze("Langtext", AnyType.Erzeuge(z[2]));
                    return eintrag;
                }).ToList();
        }

        /// <summary>Lines "a;b;c" of an embedded data file, without the header line.</summary>
        private static IEnumerable<string[]> Lies(string datei)
        {
            using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(datei);
            using var reader = new StreamReader(stream);
            return reader.ReadToEnd().Split('\n').Skip(1).Select(z => z.TrimEnd('\r')).Where(z => z.Length > 0)
                .Select(z => z.Split(';')).ToList();
        }
    }
}
