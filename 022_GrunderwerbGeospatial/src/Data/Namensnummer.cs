/*
 * Record that ties an owner, via FID_BENENNT, to the FID_ISTBESTANDTEILVON value that
 * Parcel.SetOwners matches against a Buchungsstelle.
 */
namespace Grunderwerb.Geospatial.Data
{
    public class Namensnummer
    {
        public string FID { get; set; }
        public string FID_BENENNT { get; set; }
        public string FID_ISTBESTANDTEILVON { get; set; } 
        public override string ToString()
        {
            return FID_BENENNT;
        }
    }
}
