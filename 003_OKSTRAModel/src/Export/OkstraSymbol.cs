/*
 * Plain holder for four point symbol extents; ExportModel builds it from user settings, and
 * SaveSymbol writes them back.
 */
namespace OKSTRA.Model.Export
{
    public class OkstraSymbol
    {
        public double WidthLeft { get; set; }
        public double WidthRight { get; set; }
        public double HeightAbove { get; set; }
        public double HeightDown { get; set; }

        public OkstraSymbol(double wl, double wr, double ha, double hd)
        {
            WidthLeft = wl;
            WidthRight = wr;
            HeightAbove = ha;
            HeightDown = hd;
        }
    }
}
