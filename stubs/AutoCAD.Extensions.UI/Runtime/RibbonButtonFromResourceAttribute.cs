// Stand-in for AutoCAD.Extensions.UI.Runtime.RibbonButtonFromResourceAttribute: a ribbon button whose
// text, tool tip and image are named properties of a resource class (image and size are taken, not drawn).
using Autodesk.Windows;

namespace AutoCAD.Extensions.UI.Runtime
{
    [AttributeUsage(AttributeTargets.Method)]
    public class RibbonButtonFromResourceAttribute : Attribute
    {
        public RibbonButtonFromResourceAttribute(Type resourceType) { ResourceType = resourceType; }

        public Type ResourceType { get; }
        public string TextKey { get; set; }
        public string ToolTipKey { get; set; }
        public string LargeImageKey { get; set; }
        public RibbonItemSize Size { get; set; }

        /// <summary>The resource class's value of the key (its properties may be internal).</summary>
        internal string Lookup(string key) =>
            key == null ? null : ResourceType.GetProperty(key, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)?.GetValue(null) as string;
    }
}
