/*
 * Plain holder for one address record; every field is a string and nothing is validated or
 * converted.
 */
namespace Grunderwerb.Geospatial.Data;
public class AddressInfo
{

    public string FID { get; set; }
    public string BESTIMMUNGSLAND { get; set; }
    public string HAUSNUMMER { get; set; }
    public string ORT_POST { get; set; }
    public string POSTLEITZAHLPOSTZUSTELLUNG { get; set; }
    public string STRASSE { get; set; }
}
