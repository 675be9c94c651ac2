using System.Threading.Tasks;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;

namespace ZENRETIA.ForAutoCAD.WebApi
{
    /// <summary>
    /// Encapsulates one of many possible <see cref="BIMTaxonomy"/> instances un-organised in an easier to use fashion.
    /// </summary>
    public class Taxonomy
    {
        public string DIN276 { get; }
        public string OmniClass { get; }
        public string UniClass { get; }
        public string WorkCategory { get; }

        /// <summary>
        /// Unknown types are ignored, and a repeated type keeps its last value; a null array
        /// throws.
        /// </summary>
        public Taxonomy(BIMTaxonomy[] taxonomies)
        {
            foreach (var taxonomy in taxonomies) {
                switch (taxonomy.Type) {
                    case "DIN276":
                        DIN276 = taxonomy.Value;
                        break;
                    case "OmniClass":
                        OmniClass = taxonomy.Value;
                        break;
                    case "UniClass":
                        UniClass = taxonomy.Value;
                        break;
                    case "WorkCategory":
                        WorkCategory = taxonomy.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Attempts to retrieve all known BIM taxonomies for a bim key.
        /// </summary>
        /// <param name="bimKey">A BIMKey in the form XXXX.XXX-XXX-XXX.## with an optional 1 - 4 suffix-letters</param>
        /// <returns>All taxonomies if the parameter is valid or an "empty" instance of <see cref="Taxonomy"/>.</returns>
        public static async Task<Taxonomy> Get(string bimKey)
        {
            // Throws NullReferenceException when no service instance exists.
            var bimTaxonomies = await ZENRETIAService.Instance.GetBIMElementTaxonomiesAsync(bimKey);
            // A null answer, caused by an empty key or a failed call, yields a Taxonomy with all
            // properties null.
            return bimTaxonomies != null ? new Taxonomy(bimTaxonomies) : new Taxonomy(new BIMTaxonomy[0]);
        }
    }
}
