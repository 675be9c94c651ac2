/*
 * Builds an Oklabi_NET.XMLEingabeKonverter from the input's DateiEingabe and calls Vernichte on it
 * when disposed.
 */
using static Oklabi_NET.XMLEingabeKonverter;

namespace Oklabi.NET.Wrapper;

public class XMLInputConverter : IDisposable
{
    public Oklabi_NET.XMLEingabeKonverter OkstraConveter { get; set; }

    public XMLInputConverter(InputData inputData)
    {
        // Erzeuge comes from the using static import.
        OkstraConveter = Erzeuge(inputData.DateiEingabe);
    }

    public void Dispose()
    {
        OkstraConveter.Vernichte();
    }
}
