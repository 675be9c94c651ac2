/*
 * Plain string record; ToString returns FID, so display and string conversion show only the key.
 */
namespace Grunderwerb.Geospatial.Data;
public class Gemarkung
{

    public string FID { get; set; }
    public string BEZEICHNUNG { get; set; }
    public string FID_SCHLUESSEL { get; set; }
    public string SCHLUESSELGESAMT { get; set; }


    public override string ToString()
    {
        return FID;
    }
}
