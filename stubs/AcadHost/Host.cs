// The stand-in host: opens a drawing, loads the plug-in assemblies beside it, starts their extension
// applications, registers their commands and runs the command line read from its input.
using System.Reflection;
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace AcadHost
{
    public static class Host
    {
        private static readonly Dictionary<string, MethodInfo> commands = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<(Document, Type), object> instances = new Dictionary<(Document, Type), object>();
        private static readonly List<IExtensionApplication> applications = new List<IExtensionApplication>();
        private static bool loaded;
        private static bool quit;

        /// <summary>The host's own commands; a stand-in for a host command that plug-ins call adds itself here.</summary>
        public static Dictionary<string, Action<Document, string>> HostCommands { get; } = new Dictionary<string, Action<Document, string>>(StringComparer.OrdinalIgnoreCase)
        {
            ["OPEN"] = (doc, arg) => AcApp.DocumentManager.Open(arg ?? HostCommandLine.ReadLine()),
            ["SAVE"] = (doc, arg) => Save(doc, doc.Database.Filename.Length > 0 ? doc.Database.Filename : doc.Name),
            ["SAVEAS"] = (doc, arg) => Save(doc, arg ?? HostCommandLine.ReadLine()),
            ["LIST"] = (doc, arg) => List(doc),
            ["MOVE"] = (doc, arg) => Move(doc),
            ["QUIT"] = (doc, arg) => quit = true,
            ["RIBBON"] = (doc, arg) => RibbonCommand.Run(doc, arg),
            ["EXTRAPOLATESURFACE"] = (doc, arg) => doc.Editor.WriteMessage("\nEXTRAPOLATESURFACE: the surface was extrapolated.\n"),
        };

        public static IEnumerable<string> CommandNames => commands.Keys;

        public static int Main(string[] args)
        {
            Run(args.Length > 0 ? args[0] : null, Console.In, Console.Out);
            return 0;
        }

        /// <summary>Opens the drawing (or a new one) and runs the command lines of the input until QUIT or its end.</summary>
        public static Document Run(string drawing, TextReader input, TextWriter output)
        {
            HostCommandLine.Input = input;
            HostCommandLine.Output = output;
            HostCommandLine.Clear();
            HostCommandLine.RunCommand = Execute;
            quit = false;
            LoadAssemblies();
            var doc = drawing != null ? AcApp.DocumentManager.Open(drawing) : AcApp.DocumentManager.Add("acad.dwt");
            Load();
            while (!quit)
            {
                AcApp.RaiseIdle();
                output.Write("\nCommand: ");
                var line = HostCommandLine.ReadLine();
                if (line == null) break;
                output.WriteLine(line);
                if (line.Trim().Length > 0)
                    Execute(line.Trim());
            }
            output.Flush();
            return AcApp.DocumentManager.MdiActiveDocument ?? doc;
        }

        /// <summary>Loads the plug-in assemblies of the host's folder once, registers their commands and initialises their add-ins.</summary>
        private static void Load()
        {
            if (loaded) return;
            loaded = true;
            // Plug-ins are the assemblies built against the AutoCAD API.
            var api = typeof(CommandMethodAttribute).Assembly.GetName().Name;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a.GetReferencedAssemblies().Any(r => r.Name == api)).ToList())
            {
                foreach (var type in TypesOf(assembly))
                {
                    foreach (var method in SafeMethods(type))
                        foreach (var attribute in method.GetCustomAttributes<CommandMethodAttribute>())
                            commands[attribute.GlobalName] = method;
                    if (typeof(IExtensionApplication).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
                    {
                        try
                        {
                            var app = (IExtensionApplication)Activator.CreateInstance(type);
                            applications.Add(app);
                            app.Initialize();
                        }
                        catch (System.Exception e)
                        {
                            HostCommandLine.Write($"\n{type.FullName} failed to initialise: {HostCommandLine.Describe(e)}\n");
                        }
                    }
                }
            }
        }

        /// <summary>Loads the assemblies of the host's folder, so that the drawing file finds the object types they hold.</summary>
        private static void LoadAssemblies()
        {
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try { Assembly.LoadFrom(file); }
                catch (System.Exception) { }
            }
        }

        private static IEnumerable<Type> TypesOf(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
            catch (System.Exception) { return Enumerable.Empty<Type>(); }
        }

        private static IEnumerable<MethodInfo> SafeMethods(Type type)
        {
            try { return type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly).Where(m => m.IsDefined(typeof(CommandMethodAttribute))).ToList(); }
            catch (System.Exception) { return Enumerable.Empty<MethodInfo>(); }
        }

        /// <summary>Runs one command line: a host command (with its argument after a space) or a registered command.</summary>
        public static void Execute(string line)
        {
            var doc = AcApp.DocumentManager.MdiActiveDocument;
            // All leading underscores, dots and apostrophes are simply stripped here. In AutoCAD,
            // by contrast, an apostrophe runs a command transparently inside another, and a dot
            // reaches a command that has been undefined.
            var name = line.Split(' ')[0].TrimStart('_', '.', '\'');
            var arg = line.Contains(' ') ? line.Substring(line.IndexOf(' ') + 1).Trim() : null;
            if (HostCommands.TryGetValue(name, out var hostCommand))
            {
                try { hostCommand(doc, arg); }
                catch (System.Exception e) { HostCommandLine.Write($"\n{name} failed: {HostCommandLine.Describe(e)}\n"); }
                return;
            }
            if (!commands.TryGetValue(name, out var method))
            {
                HostCommandLine.Write($"\nUnknown command \"{name.ToUpperInvariant()}\".\n");
                return;
            }
            if (arg != null) HostCommandLine.Queue(arg.Replace(' ', '\n') + "\n");
            doc.RaiseCommandEvent(name, true);
            bool failed = false;
            try
            {
                object target = null;
                if (!method.IsStatic)
                {
                    var key = (doc, method.DeclaringType);
                    if (!instances.TryGetValue(key, out target))
                        instances[key] = target = Activator.CreateInstance(method.DeclaringType);
                }
                if (method.IsDefined(typeof(System.Runtime.CompilerServices.AsyncStateMachineAttribute)))
                    CommandSynchronizationContext.Run(() => method.Invoke(target, null));
                else
                    method.Invoke(target, null);
            }
            catch (System.Exception e)
            {
                failed = true;
                HostCommandLine.Write($"\n{name.ToUpperInvariant()} failed: {HostCommandLine.Describe(e)}\n");
            }
            doc.RaiseCommandEvent(name, false, failed);
        }

        private static void Save(Document doc, string fileName)
        {
            doc.Database.SaveAs(fileName, DwgVersion.Current);
            doc.Editor.WriteMessage($"\nSaved {fileName}.\n");
        }

        /// <summary>Moves the selected objects from a base point to a second point, in one transaction.</summary>
        private static void Move(Document doc)
        {
            var selection = doc.Editor.GetSelection();
            if (selection.Status != PromptStatus.OK) return;
            var from = doc.Editor.GetPoint("\nSpecify base point");
            if (from.Status != PromptStatus.OK) return;
            var to = doc.Editor.GetPoint(new PromptPointOptions("\nSpecify second point") { UseBasePoint = true, BasePoint = from.Value });
            if (to.Status != PromptStatus.OK) return;
            var displacement = Matrix3d.Displacement(to.Value - from.Value);
            using var ta = doc.Database.TransactionManager.StartTransaction();
            foreach (var id in selection.Value.GetObjectIds())
                ((Entity)ta.GetObject(id, OpenMode.ForWrite)).TransformBy(displacement);
            ta.Commit();
        }

        /// <summary>
        /// Lists every model-space entity without prompting, unlike AutoCAD's LIST, which asks for
        /// the objects first.
        /// </summary>
        private static void List(Document doc)
        {
            using var ta = doc.Database.TransactionManager.StartTransaction();
            var space = (BlockTableRecord)ta.GetObject(doc.Database.ModelSpaceId, OpenMode.ForRead);
            foreach (ObjectId id in space)
            {
                var entity = (Entity)ta.GetObject(id, OpenMode.ForRead);
                var data = DrawingFile.Describe(entity);
                var type = (string)data["type"];
                foreach (var key in new[] { "type", "handle", "layer", "owner" }) data.Remove(key);
                doc.Editor.WriteMessage($"\n{entity.Handle,-6} {type,-24} {entity.Layer,-16} {data.ToJsonString()}");
            }
            doc.Editor.WriteMessage("\n");
            ta.Commit();
        }
    }
}
