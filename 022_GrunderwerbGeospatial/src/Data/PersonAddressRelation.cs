/*
 * Links an owner (FID_PARENT) to an address (FID_ANSCHRIFT) for Parcel.SetOwners.
 */
namespace Grunderwerb.Geospatial.Data
{
    public class PersonAddressRelation
    {
        public string FID { get; set; }
        public string FID_ANSCHRIFT { get; set; }
        public string FID_PARENT { get; set; }
    }

}
