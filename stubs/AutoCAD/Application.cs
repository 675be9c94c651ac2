// Stand-in for Autodesk.AutoCAD.ApplicationServices: the application, its documents and the command line
// that the stand-in host (stubs/AcadHost) drives.
using System.IO;
using System.Collections;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    /// <summary>
    /// The host's command line: where prompts read their answers (queued strings first, then the input)
    /// and where messages go. The host sets the reader, the writer and the command runner.
    /// </summary>
    public static class HostCommandLine
    {
        private static readonly Queue<string> pending = new Queue<string>();
        public static TextReader Input { get; set; } = TextReader.Null;
        public static TextWriter Output { get; set; } = TextWriter.Null;

        /// <summary>Runs one command line (a command name, or the host's own command) in the active document.</summary>
        public static Action<string> RunCommand { get; set; }

        /// <summary>Queues text as if typed: each line is one entry.</summary>
        public static void Queue(string text)
        {
            var lines = text.Replace("\r", "").Split('\n');
            // A trailing newline ends the last entry rather than adding an empty one.
            int count = text.EndsWith("\n") ? lines.Length - 1 : lines.Length;
            for (int i = 0; i < count; i++) pending.Enqueue(lines[i]);
        }

        public static bool HasPending => pending.Count > 0;

        /// <summary>The next entry: queued text first, then the input; null at the end of the input.</summary>
        public static string ReadLine() => pending.Count > 0 ? pending.Dequeue() : Input.ReadLine();

        public static void Write(string text) => Output.Write(text);

        public static void Clear() => pending.Clear();

        /// <summary>Why a command failed; a path that needs WPF or Windows Forms is named as such.</summary>
        public static string Describe(System.Exception e)
        {
            while (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
            for (var x = e; x != null; x = x.InnerException)
            {
                var text = x.Message + " " + (x as FileNotFoundException)?.FileName + " " + (x as TypeLoadException)?.TypeName;
                if (text.Contains("PresentationFramework") || text.Contains("PresentationCore") || text.Contains("WindowsBase")
                    || text.Contains("System.Windows.Forms") || text.Contains("System.Xaml") || text.Contains("needs WPF"))
                    return "it needs WPF (or Windows Forms), which cannot run here. " + x.Message;
            }
            return e.Message;
        }
    }

    public class DocumentLock : IDisposable
    {
        public void Dispose() { }
    }

    public enum DocumentLockMode { NotLocked = 0, Write = 1, ProtectedAutoWrite = 2, Read = 4, ExclusiveWrite = 8, AutoWrite = 16 }

    public class DocumentCollectionEventArgs : EventArgs
    {
        public Document Document { get; }
        public DocumentCollectionEventArgs(Document doc) { Document = doc; }
    }
    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);

    public class CommandEventArgs : EventArgs
    {
        public string GlobalCommandName { get; }
        public CommandEventArgs(string name) { GlobalCommandName = name; }
    }
    public delegate void CommandEventHandler(object sender, CommandEventArgs e);

    public partial class Document
    {
        internal Document(Database db, string name)
        {
            Database = db;
            Name = name;
            Editor = new Editor(this);
        }
        public Database Database { get; }
        public string Name { get; internal set; }
        public Editor Editor { get; }
        public bool IsNamedDrawing => !string.IsNullOrEmpty(Database.Filename);
        public bool IsReadOnly => false;
        public bool IsActive => Application.DocumentManager.MdiActiveDocument == this;
        public Hashtable UserData { get; } = new Hashtable();
        public DatabaseServices.TransactionManager TransactionManager => Database.TransactionManager;
        public string CommandInProgress { get; internal set; } = string.Empty;
        public DocumentLockMode LockMode() => DocumentLockMode.Write;

        public event CommandEventHandler CommandWillStart;
        public event CommandEventHandler CommandEnded;
        public event CommandEventHandler CommandCancelled;
        public event CommandEventHandler CommandFailed;
        public event EventHandler BeginDocumentClose;

        public DocumentLock LockDocument() => new DocumentLock();
        public DocumentLock LockDocument(DocumentLockMode mode, string globalCommandName, string localCommandName, bool promptIfFails) => new DocumentLock();

        /// <summary>Queues the text on the command line; it runs when the current command has ended.</summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand) => HostCommandLine.Queue(command);

        public void CloseAndDiscard() => Application.DocumentManager.Close(this);
        public void CloseAndSave(string fileName) { Database.SaveAs(fileName, DwgVersion.Current); Application.DocumentManager.Close(this); }

        /// <summary>Called by the host around a command.</summary>
        public void RaiseCommandEvent(string name, bool start, bool failed = false)
        {
            var e = new CommandEventArgs(name);
            if (start) { CommandInProgress = name; CommandWillStart?.Invoke(this, e); return; }
            CommandInProgress = string.Empty;
            (failed ? CommandFailed : CommandEnded)?.Invoke(this, e);
        }
    }

    public class DocumentCollection : IEnumerable
    {
        private readonly List<Document> documents = new List<Document>();
        private Document active;
        public Document MdiActiveDocument
        {
            get => active;
            set { if (active != null && active != value) DocumentToBeDeactivated?.Invoke(this, new DocumentCollectionEventArgs(active)); active = value; HostApplicationServices.WorkingDatabase = value?.Database; DocumentActivated?.Invoke(this, new DocumentCollectionEventArgs(value)); }
        }
        public Document CurrentDocument => active;
        public int Count => documents.Count;
        public bool IsApplicationContext => false;
        public bool DocumentActivationEnabled { get; set; } = true;

        public event DocumentCollectionEventHandler DocumentCreated;
        public event DocumentCollectionEventHandler DocumentActivated;
        public event DocumentCollectionEventHandler DocumentToBeDeactivated;
        public event DocumentCollectionEventHandler DocumentToBeDestroyed;
        public event DocumentCollectionEventHandler DocumentBecameCurrent;

        /// <summary>Opens the drawing file (the stand-in's JSON form) as a new active document.</summary>
        public Document Open(string fileName, bool forReadOnly = false, string password = null)
        {
            var db = new Database(false, false);
            db.ReadDwgFile(fileName, FileOpenMode.OpenForReadAndAllShare, true, null);
            return Activate(new Document(db, db.Filename));
        }

        /// <summary>A new, empty, unnamed drawing.</summary>
        public Document Add(string template)
        {
            var db = new Database(true, false);
            return Activate(new Document(db, "Drawing" + (documents.Count + 1) + ".dwg"));
        }

        private Document Activate(Document doc)
        {
            documents.Add(doc);
            DocumentCreated?.Invoke(this, new DocumentCollectionEventArgs(doc));
            MdiActiveDocument = doc;
            DocumentBecameCurrent?.Invoke(this, new DocumentCollectionEventArgs(doc));
            return doc;
        }

        public void Close(Document doc)
        {
            DocumentToBeDestroyed?.Invoke(this, new DocumentCollectionEventArgs(doc));
            documents.Remove(doc);
            if (active == doc) MdiActiveDocument = documents.LastOrDefault();
        }

        public Document GetDocument(Database db) => documents.FirstOrDefault(d => d.Database == db);
        public IEnumerator GetEnumerator() => documents.ToList().GetEnumerator();
    }

    public static class Application
    {
        public static DocumentCollection DocumentManager => Core.Application.DocumentManager;
        public static object GetSystemVariable(string name) => Core.Application.GetSystemVariable(name);
        public static void SetSystemVariable(string name, object value) => Core.Application.SetSystemVariable(name, value);
        public static void ShowAlertDialog(string message) => Core.Application.ShowAlertDialog(message);
        public static event EventHandler Idle { add => Core.Application.Idle += value; remove => Core.Application.Idle -= value; }
        public static event EventHandler QuitWillStart;
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static partial class Application
    {
        private static readonly Dictionary<string, object> systemVariables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            ["FILEDIA"] = (short)1, ["CMDECHO"] = (short)1, ["DWGPREFIX"] = "", ["DWGNAME"] = "", ["LUNITS"] = (short)2, ["INSUNITS"] = (short)6
        };
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
        public static event EventHandler Idle;

        public static object GetSystemVariable(string name)
        {
            var doc = DocumentManager.MdiActiveDocument;
            if (name.Equals("DWGPREFIX", StringComparison.OrdinalIgnoreCase) && doc?.IsNamedDrawing == true)
                return Path.GetDirectoryName(doc.Database.Filename) + Path.DirectorySeparatorChar;
            if (name.Equals("DWGNAME", StringComparison.OrdinalIgnoreCase) && doc != null)
                return Path.GetFileName(doc.Name);
            return systemVariables.TryGetValue(name, out var v) ? v : null;
        }

        public static void SetSystemVariable(string name, object value) => systemVariables[name] = value;

        public static void ShowAlertDialog(string message) => HostCommandLine.Write(message + Environment.NewLine);

        /// <summary>Lets the host raise the idle event between commands.</summary>
        public static void RaiseIdle() => Idle?.Invoke(null, EventArgs.Empty);
    }
}
