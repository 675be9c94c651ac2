/*
 * Plain record whose ToString returns FID, so lists display the key.
 */
namespace Grunderwerb.Geospatial.Data;
public class Buchungsstelle
{
    public string FID { get; set; }
    public string FID_ISTBESTANDTEILVON { get; set; }

    public override string ToString()
    {
        return FID;
    }
}
