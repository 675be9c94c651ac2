/*
 * Reads a key table for a given version into a dictionary from each entry's Kennung text to its
 * Langtext.
 */
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public class Schluesseltabelle
    {
        public static Dictionary<string, string> GetTable(string TableNmae, Oklabi_NET.Version version)
        {
            var Dic = new Dictionary<string, string>();

            try
            {
                // If any step throws, including Dictionary.Add on a repeated Kennung, the catch
                // returns the entries added so far.
                var enumerator = Objektart.Gib(TableNmae, version).GibEintraege().GibEnumerator();
                while (enumerator.MoveNext())
                {
                    var umObj = enumerator.GibObjekt<Fachobjekt>();
                    var Langtext = umObj.Gib("Langtext").Gib_Text();
                    var Kennung = umObj.Gib("Kennung").Gib_Text();

                    Dic.Add(Kennung, Langtext);
                }
            }
            catch
            {
                return Dic;
            }

            return Dic;
        }
    }
}
