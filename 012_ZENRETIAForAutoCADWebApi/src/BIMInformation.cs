using System.Threading.Tasks;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;
using ZENRETIA.ForAutoCAD.WebApi.Properties;

namespace ZENRETIA.ForAutoCAD.WebApi
{
    /// <summary>
    /// Encapsulates information related to a <see cref="BIMElement"/>.
    /// </summary>
    public class BIMInformation
    {
        private BIMElementDescription _description;

        public string Description => _description?.Caption;
        public string ShortDescription => _description?.ShortText;
        /// <summary>
        /// <para>Summary of costs for a <see cref="BIMElement"/> grouped by cost-type in €.</para>
        /// <para>The Grouped costs are:</para>
        /// <list type="bullet">
        /// <item>Wage</item>
        /// <item>Material</item>
        /// <item>Equipment</item>
        /// <item>Other</item>
        /// </list>
        /// <para>The summation is supposed to be done manually</para>
        /// </summary>
        public BIMElementDetailPricing DetailPricing { get; }
        /// <summary>
        /// Multiclass coordination by direct reference. 
        /// </summary>
        public Taxonomy Taxonomy { get; }

        /// <summary>
        /// Any of the three parts may be null; Description and ShortDescription then return null
        /// rather than throwing.
        /// </summary>
        public BIMInformation(BIMElementDescription description, BIMElementDetailPricing detailPricing, Taxonomy taxonomy)
        {
            _description = description;
            DetailPricing = detailPricing;
            Taxonomy = taxonomy;
        }

        /// <summary>
        /// Creates an instance of <see cref="BIMInformation"/> by querying the given service for a BIMKey.
        /// </summary>
        public static async Task<BIMInformation> CreateAsync(ZENRETIAService zenretiaService, string bimKey)
        {
            BIMElementDescription description = await zenretiaService.GetBIMElementDescriptionAsync(bimKey);
            // An empty key yields a null description without a service call, so the check only
            // treats a null answer for a real key as a missing session.
            if (!string.IsNullOrEmpty(bimKey) && description == null) {
                throw new System.Exception(Resources.ErrorUserNotLoggedIn);
            }
            BIMElementDetailPricing detailPricing = await zenretiaService.GetBIMElementDetailPricingAsync(bimKey);
            // Taxonomy.Get goes through the static ZENRETIAService.Instance rather than the
            // service passed in, so both must refer to the same connection.
            Taxonomy taxonomy = await Taxonomy.Get(bimKey);
            return new BIMInformation(description, detailPricing, taxonomy);
        }
    }
}
