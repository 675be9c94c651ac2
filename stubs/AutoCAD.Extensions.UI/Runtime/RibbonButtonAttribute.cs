// Stand-in for AutoCAD.Extensions.UI.Runtime.RibbonButtonAttribute: marks an add-in method as a ribbon
// button with its text, tool tip and image; a toggle button's method takes the new state.
namespace AutoCAD.Extensions.UI.Runtime
{
    [AttributeUsage(AttributeTargets.Method)]
    public class RibbonButtonAttribute : Attribute
    {
        public RibbonButtonAttribute(string largeImageUri, string smallImageUri)
        {
            LargeImageUri = largeImageUri;
            SmallImageUri = smallImageUri;
        }

        public string LargeImageUri { get; }
        public string SmallImageUri { get; }
        public string Text { get; set; }
        public string ToolTip { get; set; }
        public bool CreateToggleButton { get; set; }
    }
}
