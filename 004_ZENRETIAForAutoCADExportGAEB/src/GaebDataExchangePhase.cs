/*
 * Selects the exchange phase, which drives namespace, award code and item pricing.
 */
namespace ZENRETIA.ForAutoCAD.Export.GAEB
{
    public enum GaebDataExchangePhase
    {
        X81,
        X82,
    }
}
