// Stand-in for AutoCAD.Extensions.UI.Runtime.RibbonButtonAttribute: marks an add-in method as a ribbon
// button with its text and tool tip (the image URIs are taken, not drawn); a toggle button's method takes
// the new state.
namespace AutoCAD.Extensions.UI.Runtime
{
    [AttributeUsage(AttributeTargets.Method)]
    public class RibbonButtonAttribute : Attribute
    {
        public RibbonButtonAttribute(string largeImageUri, string smallImageUri) { }

        public string Text { get; set; }
        public string ToolTip { get; set; }
        public bool CreateToggleButton { get; set; }
    }
}
