// Stand-in for Autodesk.Windows (AdWindows): the ribbon as plain data. Tabs hold panels, panels hold
// buttons and toggle buttons with their text, tool tip and the handler they run (no images: nothing draws
// them); the host's RIBBON command lists them and presses them.
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Autodesk.Windows
{
    public enum RibbonItemSize { Standard = 0, Large = 1 }

    public static partial class ComponentManager
    {
        public static RibbonControl Ribbon { get; } = new RibbonControl();
    }

    public partial class RibbonControl
    {
        public Collection<RibbonTab> Tabs { get; } = new Collection<RibbonTab>();
    }

    public partial class RibbonTab
    {
        public string Title { get; set; }
        public Collection<RibbonPanel> Panels { get; } = new Collection<RibbonPanel>();
    }

    public partial class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; }
    }

    public partial class RibbonPanelSource
    {
        public string Title { get; set; }
        public Collection<RibbonItem> Items { get; } = new Collection<RibbonItem>();
    }

    public partial class RibbonItem
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public object ToolTip { get; set; }
    }

    public partial class RibbonButton : RibbonItem
    {
        public ICommand CommandHandler { get; set; }

        /// <summary>What a click does: the handler runs with the button.</summary>
        public virtual void Press() => CommandHandler?.Execute(this);
    }

    public partial class RibbonToggleButton : RibbonButton
    {
        public bool IsChecked { get; set; }

        /// <summary>A click flips the state first; the handler gets the button with its new state.</summary>
        public override void Press()
        {
            IsChecked = !IsChecked;
            base.Press();
        }
    }
}
