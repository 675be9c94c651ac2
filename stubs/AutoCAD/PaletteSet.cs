// Stand-in for Autodesk.AutoCAD.Windows.PaletteSet: a named set of palettes (WPF visuals by name). The host
// cannot show one: making it visible fails with a message that says so.
using System.Windows.Media;

namespace Autodesk.AutoCAD.Windows
{
    [Flags]
    public enum DockSides { None = 0, Left = 0x1000, Right = 0x2000, Top = 0x4000, Bottom = 0x8000 }

    public partial class Palette
    {
        internal Palette(string name, Visual visual) { Name = name; Visual = visual; }
        public string Name { get; }
        public Visual Visual { get; }
    }

    public class PaletteActivatedEventArgs : EventArgs
    {
        public PaletteActivatedEventArgs(Palette activated, Palette deactivated) { Activated = activated; Deactivated = deactivated; }
        public Palette Activated { get; }
        public Palette Deactivated { get; }
    }
    public delegate void PaletteActivatedEventHandler(object sender, PaletteActivatedEventArgs e);

    public class PaletteSetStateEventArgs : EventArgs { }
    public delegate void PaletteSetStateEventHandler(object sender, PaletteSetStateEventArgs e);

    public partial class PaletteSet : IDisposable
    {
        private readonly List<Palette> palettes = new List<Palette>();
        private bool visible;

        public PaletteSet(string name) { Name = name; }

        public string Name { get; }
        public System.Drawing.Size MinimumSize { get; set; }
        public DockSides Dock { get; set; }
        public int Count => palettes.Count;

        public event PaletteSetStateEventHandler StateChanged;
        public event PaletteActivatedEventHandler PaletteActivated;

        public Palette AddVisual(string name, Visual control)
        {
            var palette = new Palette(name, control);
            palettes.Add(palette);
            return palette;
        }

        public bool Visible
        {
            get => visible;
            set
            {
                if (value && !visible)
                    throw new InvalidOperationException($"The palette set {Name} needs WPF, which cannot run here.");
                visible = value;
                StateChanged?.Invoke(this, new PaletteSetStateEventArgs());
            }
        }

        public void Close() => Visible = false;

        public void Dispose() => palettes.Clear();
    }
}
