// Stand-in for Autodesk.AutoCAD.Runtime.Overrule.SetXDataFilter: only the objects that carry XData of the
// application are overruled.
namespace Autodesk.AutoCAD.Runtime
{
    public abstract partial class Overrule
    {
        public void SetXDataFilter(string application) => filters.Add(o => o.GetXDataForApplication(application) != null);
    }
}
