// Stand-in for Autodesk.AutoCAD.Windows.PaletteSet: a named set of palettes (WPF visuals by name, not kept,
// as nothing here shows them). The host cannot show one: making it visible fails with a message that says so.
using System.Windows.Media;

namespace Autodesk.AutoCAD.Windows
{
    [Flags]
    public enum DockSides { None = 0, Left = 0x1000, Right = 0x2000, Top = 0x4000, Bottom = 0x8000 }

    public partial class Palette
    {
        internal Palette(string name) { Name = name; }
        public string Name { get; }
    }

    public class PaletteActivatedEventArgs : EventArgs
    {
        public PaletteActivatedEventArgs(Palette activated) { Activated = activated; }
        public Palette Activated { get; }
    }
    public delegate void PaletteActivatedEventHandler(object sender, PaletteActivatedEventArgs e);

    public class PaletteSetStateEventArgs : EventArgs { }
    public delegate void PaletteSetStateEventHandler(object sender, PaletteSetStateEventArgs e);

    public partial class PaletteSet : IDisposable
    {
        private bool visible;

        public PaletteSet(string name) { Name = name; }

        public string Name { get; }
        public System.Drawing.Size MinimumSize { get; set; }
        public DockSides Dock { get; set; }

        public event PaletteSetStateEventHandler StateChanged;
        /// <summary>
        /// This stub never raises the event, as no palette can be shown or activated here.
        /// </summary>
        public event PaletteActivatedEventHandler PaletteActivated;

        /// <summary>
        /// The palette is not added to the set here, unlike AutoCAD, where it becomes one of the
        /// set's palettes.
        /// </summary>
        public Palette AddVisual(string name, Visual control) => new Palette(name);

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

        public void Dispose() { }
    }
}
