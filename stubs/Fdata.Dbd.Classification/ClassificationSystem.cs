// Stand-in for Fdata.Dbd.Classification.ClassificationSystem: the classification systems whose codes have captions.
namespace Fdata.Dbd.Classification
{
    public enum ClassificationSystem
    {
        DIN276,
        // Both spellings are named by the parts; they are the one system.
        DIN_276 = DIN276,
        OmniClass15,
        UniClass,
        STLB
    }
}
