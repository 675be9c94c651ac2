// The host's RIBBON command: without an argument it lists the ribbon's tabs, panels and buttons; with a
// button's text (its line breaks as spaces) it presses that button, as a user clicks it.
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Windows;

namespace AcadHost
{
    public static class RibbonCommand
    {
        private static string Label(RibbonItem item) => (item.Text ?? item.Id).Replace("\r", "").Replace('\n', ' ');

        public static void Run(Document doc, string text)
        {
            var buttons = ComponentManager.Ribbon.Tabs.SelectMany(t => t.Panels).SelectMany(p => p.Source.Items).OfType<RibbonButton>();
            if (string.IsNullOrEmpty(text))
            {
                foreach (var tab in ComponentManager.Ribbon.Tabs)
                {
                    doc.Editor.WriteMessage($"\n{tab.Title}");
                    foreach (var panel in tab.Panels)
                    {
                        doc.Editor.WriteMessage($"\n  {panel.Source.Title}");
                        foreach (var button in panel.Source.Items.OfType<RibbonButton>())
                            doc.Editor.WriteMessage($"\n    {Label(button)}{(button is RibbonToggleButton toggle ? (toggle.IsChecked ? " [on]" : " [off]") : "")}{(button.ToolTip != null ? " - " + button.ToolTip : "")}");
                    }
                }
                doc.Editor.WriteMessage("\n");
                return;
            }
            var pressed = buttons.FirstOrDefault(b => string.Equals(Label(b), text, StringComparison.OrdinalIgnoreCase));
            if (pressed == null)
            {
                doc.Editor.WriteMessage($"\nNo ribbon button \"{text}\".\n");
                return;
            }
            pressed.Press();
        }
    }
}
