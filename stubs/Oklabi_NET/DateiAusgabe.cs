// Stand-in for Oklabi_NET.DateiAusgabe: a file that an output converter writes to.
namespace Oklabi_NET
{
    public partial class DateiAusgabe
    {
        internal Stream Strom { get; private set; }

        public static DateiAusgabe Erzeuge(string pfad) => new() { Strom = File.Create(pfad) };

        public void Schliesse() => Strom?.Dispose();

        public void Vernichte() => Strom?.Dispose();
    }
}
