// Stand-in for Color.ColorValue, IsByColor and IsByBlock (Autodesk.AutoCAD.Colors): the RGB value of a
// true colour, or of an index colour after the AutoCAD Color Index (1-9 named colours, 10-249 hues in
// steps of 15 degrees at five shades, full and half saturated, 250-255 greys).
namespace Autodesk.AutoCAD.Colors
{
    public sealed partial class Color
    {
        public bool IsByColor => ColorMethod == ColorMethod.ByColor;
        public bool IsByBlock => ColorMethod == ColorMethod.ByBlock || ColorIndex == 0;

        public System.Drawing.Color ColorValue
        {
            get
            {
                if (IsByColor) return System.Drawing.Color.FromArgb(Red, Green, Blue);
                int i = ColorIndex;
                if (i >= 1 && i <= 9)
                {
                    var named = new[] { (255, 0, 0), (255, 255, 0), (0, 255, 0), (0, 255, 255), (0, 0, 255), (255, 0, 255), (255, 255, 255), (128, 128, 128), (192, 192, 192) }[i - 1];
                    return System.Drawing.Color.FromArgb(named.Item1, named.Item2, named.Item3);
                }
                if (i >= 250 && i <= 255)
                {
                    int g = new[] { 51, 91, 132, 173, 214, 255 }[i - 250];
                    return System.Drawing.Color.FromArgb(g, g, g);
                }
                if (i >= 10 && i <= 249)
                {
                    double hue = (i / 10 - 1) * 15, value = new[] { 1.0, 0.8, 0.6, 0.5, 0.3 }[(i % 10) / 2], saturation = i % 2 == 0 ? 1 : 0.5;
                    double Channel(double n) { double k = (n + hue / 60) % 6; return value - value * saturation * Math.Max(0, Math.Min(Math.Min(k, 4 - k), 1)); }
                    return System.Drawing.Color.FromArgb((int)Math.Round(255 * Channel(5)), (int)Math.Round(255 * Channel(3)), (int)Math.Round(255 * Channel(1)));
                }
                throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "The colour is by layer or by block.");
            }
        }
    }
}
