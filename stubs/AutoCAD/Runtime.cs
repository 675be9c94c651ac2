// Stand-in for Autodesk.AutoCAD.Runtime: command registration attributes, the add-in interface,
// RX classes and the host's exception type.
namespace Autodesk.AutoCAD.Runtime
{
    [Flags]
    public enum CommandFlags
    {
        Modal = 0, Transparent = 1, UsePickSet = 2, Redraw = 4, NoPerspective = 8, NoMultiple = 16,
        NoTileMode = 32, NoPaperSpace = 64, NoOem = 256, Undefined = 512, InProgress = 1024, Defun = 2048,
        NoNewStack = 65536, NoInternalLock = 131072, DocReadLock = 524288, DocExclusiveLock = 1048576,
        Session = 2097152, Interruptible = 4194304, NoHistory = 8388608, NoUndoMarker = 16777216,
        NoBlockEditor = 33554432, NoActionRecording = 67108864, ActionMacro = 134217728, NoInferConstraint = 1073741824
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class CommandMethodAttribute : Attribute
    {
        public string GroupName { get; }
        public string GlobalName { get; }
        public string LocalizedNameId { get; }
        public CommandFlags Flags { get; }
        public CommandMethodAttribute(string globalName) : this(null, globalName, null, CommandFlags.Modal) { }
        public CommandMethodAttribute(string globalName, CommandFlags flags) : this(null, globalName, null, flags) { }
        public CommandMethodAttribute(string groupName, string globalName, CommandFlags flags) : this(groupName, globalName, null, flags) { }
        public CommandMethodAttribute(string groupName, string globalName, string localizedNameId, CommandFlags flags)
        {
            GroupName = groupName; GlobalName = globalName; LocalizedNameId = localizedNameId; Flags = flags;
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class CommandClassAttribute : Attribute
    {
        public Type Type { get; }
        public CommandClassAttribute(Type type) { Type = type; }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class ExtensionApplicationAttribute : Attribute
    {
        public Type Type { get; }
        public ExtensionApplicationAttribute(Type type) { Type = type; }
    }

    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    public enum ErrorStatus
    {
        OK = 0, NotApplicable = 3, InvalidInput = 4, KeyNotFound = 6, NullObjectId = 9, WasErased = 84,
        InvalidIndex = 14, NotOpenForWrite = 81, WasOpenForWrite = 87, DuplicateKey = 90, NotInDatabase = 60,
        InvalidKey = 93, UserBreak = 101, NotImplementedYet = 53, ObjectToBeDeleted = 161, GeneralModelingFailure = 322
    }

    public class Exception : System.Exception
    {
        public ErrorStatus ErrorStatus { get; }
        public Exception() : this(ErrorStatus.NotApplicable) { }
        public Exception(ErrorStatus status) : base(status.ToString()) { ErrorStatus = status; }
        public Exception(ErrorStatus status, string message) : base(message) { ErrorStatus = status; }
    }

    /// <summary>Runtime class information: the host's class name (e.g. AcDbLine) and the managed type.</summary>
    public class RXClass
    {
        private static readonly Dictionary<Type, RXClass> classes = new Dictionary<Type, RXClass>();
        public string Name { get; }
        public string DxfName { get; }
        public RXClass MyParent => Type.BaseType != null && typeof(RXObject).IsAssignableFrom(Type.BaseType) ? GetClass(Type.BaseType) : null;
        internal Type Type { get; }
        /// <summary>
        /// Name and DxfName are built from the managed type's name and namespace rather than read
        /// from the host's class registry as in AutoCAD, so they agree with AutoCAD only where its
        /// native name follows this pattern.
        /// </summary>
        private RXClass(Type type)
        {
            Type = type;
            // AutoCAD names its classes AcDb<Name>; Civil's are AeccDb<Name>, AEC's AecDb<Name>.
            string prefix = type.Namespace != null && type.Namespace.StartsWith("Autodesk.Civil") ? "AeccDb"
                : type.Namespace != null && type.Namespace.StartsWith("Autodesk.Aec") ? "AecDb" : "AcDb";
            Name = prefix + type.Name;
            // Civil's DXF names read AECC_TIN_SURFACE for TinSurface.
            DxfName = prefix == "AeccDb" ? "AECC_" + System.Text.RegularExpressions.Regex.Replace(type.Name, "(?<=[a-z0-9])(?=[A-Z])", "_").ToUpperInvariant() : type.Name.ToUpperInvariant();
        }
        public static RXClass GetClass(Type type)
        {
            lock (classes)
            {
                if (!classes.TryGetValue(type, out var c))
                    classes[type] = c = new RXClass(type);
                return c;
            }
        }
        public bool IsDerivedFrom(RXClass other) => other.Type.IsAssignableFrom(Type);
        public override string ToString() => Name;
    }

    public abstract class RXObject : DisposableWrapper
    {
        public static RXClass GetClass(Type type) => RXClass.GetClass(type);
        public RXClass GetRXClass() => RXClass.GetClass(GetType());
    }

    public abstract class DisposableWrapper : MarshalByRefObject, IDisposable
    {
        public bool IsDisposed { get; private set; }
        /// <summary>
        /// Always IntPtr.Zero here, whereas in AutoCAD it points to the native object the wrapper
        /// holds.
        /// </summary>
        public IntPtr UnmanagedObject => IntPtr.Zero;
        public bool AutoDelete { get; set; }
        public void Dispose() { Dispose(true); IsDisposed = true; GC.SuppressFinalize(this); }
        /// <summary>
        /// Does nothing in this stub, and AutoDelete has no effect; in AutoCAD disposing a wrapper
        /// can delete the native object, depending on AutoDelete.
        /// </summary>
        protected virtual void Dispose(bool disposing) { }
    }
}
