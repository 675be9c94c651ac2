// Stand-in for Oklabi_NET.DateiEingabe: a file that an input converter reads from.
namespace Oklabi_NET
{
    public partial class DateiEingabe
    {
        internal string Pfad { get; private set; }

        public static DateiEingabe Erzeuge(string pfad) =>
            File.Exists(pfad) ? new() { Pfad = pfad } : throw new FileNotFoundException("The OKSTRA file does not exist.", pfad);

        public void Vernichte() { }
    }
}
