// Stand-in for AutoCAD.Extensions.UI.Runtime.AutoCADAddin: the base of the add-ins. It is their
// extension application; on Initialize it puts a ribbon tab with a button for each method that carries
// a ribbon attribute. A button of a command sends the command to the command line; a toggle button
// calls its method with the new state.
using System.Reflection;
using System.Windows.Input;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Windows;
using NLog;

namespace AutoCAD.Extensions.UI.Runtime
{
    public abstract class AutoCADAddin : IExtensionApplication
    {
        private readonly Type addinType;
        private RibbonTab tab;

        protected AutoCADAddin(Type addinType, ILogger logger)
        {
            this.addinType = addinType;
            Logger = logger;
        }

        protected AutoCADAddin(Type addinType, LogFactory logFactory) : this(addinType, logFactory.GetLogger(addinType.FullName)) { }

        public ILogger Logger { get; }

        private string Title => addinType.Assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? addinType.Assembly.GetName().Name;

        public virtual void Initialize()
        {
            tab = new RibbonTab { Title = Title };
            var source = new RibbonPanelSource { Title = Title };
            tab.Panels.Add(new RibbonPanel { Source = source });
            foreach (var method in addinType.GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                var button = CreateButton(method);
                if (button != null) source.Items.Add(button);
            }
            ComponentManager.Ribbon.Tabs.Add(tab);
            Logger.Info("{0} loaded with {1} ribbon buttons", addinType.FullName, source.Items.Count);
        }

        private RibbonButton CreateButton(MethodInfo method)
        {
            var plain = method.GetCustomAttribute<RibbonButtonAttribute>();
            var fromResource = method.GetCustomAttribute<RibbonButtonFromResourceAttribute>();
            if (plain == null && fromResource == null) return null;
            var button = plain?.CreateToggleButton == true ? new RibbonToggleButton() : new RibbonButton();
            button.Id = method.Name;
            button.Text = plain != null ? plain.Text : fromResource.Lookup(fromResource.TextKey);
            button.ToolTip = plain != null ? plain.ToolTip : fromResource.Lookup(fromResource.ToolTipKey);
            button.CommandHandler = new ButtonHandler(this, method);
            return button;
        }

        public virtual void Terminate()
        {
            if (tab != null) ComponentManager.Ribbon.Tabs.Remove(tab);
        }

        /// <summary>Writes the add-in's commands and ribbon buttons with their tool tips to the command line.</summary>
        protected void ShowHelp()
        {
            var editor = Application.DocumentManager.MdiActiveDocument.Editor;
            editor.WriteMessage($"\n{Title}:");
            foreach (var method in addinType.GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                var command = method.GetCustomAttribute<CommandMethodAttribute>()?.GlobalName;
                var button = CreateButton(method);
                if (command == null && button == null) continue;
                editor.WriteMessage($"\n  {command ?? "(" + button.Text.Replace('\n', ' ') + ")",-28} {button?.ToolTip ?? button?.Text.Replace('\n', ' ')}");
            }
            editor.WriteMessage("\n");
        }

        private sealed class ButtonHandler : ICommand
        {
            private readonly AutoCADAddin addin;
            private readonly MethodInfo method;

            public ButtonHandler(AutoCADAddin addin, MethodInfo method)
            {
                this.addin = addin;
                this.method = method;
            }

            public event EventHandler CanExecuteChanged { add { } remove { } }

            public bool CanExecute(object parameter) => true;

            public void Execute(object parameter)
            {
                var command = method.GetCustomAttribute<CommandMethodAttribute>();
                if (command != null)
                    Application.DocumentManager.MdiActiveDocument.SendStringToExecute(command.GlobalName + "\n", true, false, true);
                else
                    method.Invoke(addin, parameter is RibbonToggleButton toggle ? new object[] { toggle.IsChecked } : null);
            }
        }
    }
}
