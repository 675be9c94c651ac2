/*
 * Owner record whose FID is matched against Namensnummer.FID_BENENNT and
 * PersonAddressRelation.FID_PARENT by Parcel.SetOwners, which also assigns Address; ToString
 * returns FID.
 */
namespace Grunderwerb.Geospatial.Data
{
    public class Owner
    {
        public string FID { get; set; }
        public string AKADEMISCHERGRAD { get; set; }
        public string BERUF { get; set; }
        public string GEBURTSDATUM { get; set; }
        public string GEBURTSNAME { get; set; }
        public string NACHNAMEODERFIRMA { get; set; }
        public string VORNAME { get; set; }
        public string DateOfBirth { get; set; }
        public AddressInfo Address { get; set; }
        public override string ToString()
        {
            return FID;
        }
    }
  

}
