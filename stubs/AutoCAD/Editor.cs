// Stand-in for Autodesk.AutoCAD.EditorInput: prompts read their answers from the host's command line
// (an empty line takes the default, *Cancel* cancels), messages go to its output.
using System.Collections;
using System.Globalization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { None = 5000, Modeless = 5027, Other = 5028, OK = 5100, Keyword = -5005, Cancel = -5002, Error = -5001 }

    public class Keyword
    {
        public string GlobalName { get; }
        public string LocalName { get; }
        public string DisplayName { get; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public Keyword(string globalName, string localName, string displayName) { GlobalName = globalName; LocalName = localName; DisplayName = displayName; }
    }

    public class KeywordCollection : IEnumerable<Keyword>
    {
        private readonly List<Keyword> keywords = new List<Keyword>();
        public string Default { get; set; }
        public int Count => keywords.Count;
        public Keyword this[int i] => keywords[i];
        public void Add(string globalName) => Add(globalName, globalName, globalName);
        public void Add(string globalName, string localName) => Add(globalName, localName, localName);
        public void Add(string globalName, string localName, string displayName) => keywords.Add(new Keyword(globalName, localName, displayName));
        public void Clear() => keywords.Clear();
        /// <summary>
        /// showNoDefault is ignored here, and so are Visible and the default keyword, so every
        /// keyword is listed; AutoCAD leaves invisible keywords out of the display string.
        /// </summary>
        public string GetDisplayString(bool showNoDefault) => keywords.Count == 0 ? string.Empty : "[" + string.Join("/", keywords.Select(k => k.DisplayName)) + "]";
        /// <summary>
        /// Enabled is not checked, so a disabled keyword still matches here, unlike AutoCAD, which
        /// refuses it.
        /// </summary>
        internal Keyword Match(string input) =>
            keywords.FirstOrDefault(k => string.Equals(k.GlobalName, input, StringComparison.OrdinalIgnoreCase) || string.Equals(k.LocalName, input, StringComparison.OrdinalIgnoreCase))
            ?? (input.Length > 0 ? keywords.FirstOrDefault(k => k.LocalName.StartsWith(input, StringComparison.OrdinalIgnoreCase)) : null);
        public IEnumerator<Keyword> GetEnumerator() => keywords.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class PromptOptions
    {
        protected PromptOptions(string message) { Message = message; }
        public string Message { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
        public bool AppendKeywordsToMessage { get; set; } = true;
        public bool AllowArbitraryInput { get; set; }
        public void SetMessageAndKeywords(string messageAndKeywords, string globalKeywords)
        {
            Message = messageAndKeywords;
            var locals = messageAndKeywords.Contains('[') ? messageAndKeywords.Substring(messageAndKeywords.IndexOf('[') + 1).TrimEnd(']', ':', ' ', '>').Split('/') : globalKeywords.Split(' ');
            var globals = globalKeywords.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < globals.Length; i++) Keywords.Add(globals[i], i < locals.Length ? locals[i].Split(']')[0] : globals[i]);
        }
        internal string Text => Message + (AppendKeywordsToMessage && Keywords.Count > 0 && !Message.Contains('[') ? " " + Keywords.GetDisplayString(true) : "") + ": ";
    }

    public class PromptStringOptions : PromptOptions
    {
        public PromptStringOptions(string message) : base(message) { }
        public bool AllowSpaces { get; set; } = true;
        public string DefaultValue { get; set; } = string.Empty;
        public bool UseDefaultValue { get; set; }
    }

    public abstract class PromptNumericalOptions : PromptOptions
    {
        protected PromptNumericalOptions(string message) : base(message) { }
        public bool AllowNone { get; set; }
        public bool AllowZero { get; set; } = true;
        public bool AllowNegative { get; set; } = true;
        public bool UseDefaultValue { get; set; }
    }

    public class PromptDoubleOptions : PromptNumericalOptions
    {
        public PromptDoubleOptions(string message) : base(message) { }
        private double defaultValue;
        /// <summary>
        /// Setting a default also turns UseDefaultValue on here; in AutoCAD the two are separate,
        /// and a default is offered only once UseDefaultValue is set true.
        /// </summary>
        public double DefaultValue { get => defaultValue; set { defaultValue = value; UseDefaultValue = true; } }
    }

    public class PromptDistanceOptions : PromptDoubleOptions
    {
        public PromptDistanceOptions(string message) : base(message) { }
    }

    public class PromptIntegerOptions : PromptNumericalOptions
    {
        public PromptIntegerOptions(string message) : base(message) { }
        public PromptIntegerOptions(string message, int lowerLimit, int upperLimit) : base(message) { LowerLimit = lowerLimit; UpperLimit = upperLimit; }
        private int defaultValue;
        public int DefaultValue { get => defaultValue; set { defaultValue = value; UseDefaultValue = true; } }
        public int LowerLimit { get; set; } = int.MinValue;
        public int UpperLimit { get; set; } = int.MaxValue;
    }

    public class PromptKeywordOptions : PromptOptions
    {
        public PromptKeywordOptions(string message) : base(message) { }
        public PromptKeywordOptions(string messageAndKeywords, string globalKeywords) : base(messageAndKeywords) { SetMessageAndKeywords(messageAndKeywords, globalKeywords); }
        public bool AllowNone { get; set; }
    }

    public class PromptPointOptions : PromptOptions
    {
        public PromptPointOptions(string message) : base(message) { }
        public bool UseBasePoint { get; set; }
        public Point3d BasePoint { get; set; }
        public bool AllowNone { get; set; }
        public bool UseDashedLine { get; set; }
    }

    public class PromptEntityOptions : PromptOptions
    {
        private readonly List<(Type Type, bool Exact)> allowed = new List<(Type, bool)>();
        public PromptEntityOptions(string message) : base(message) { }
        public string RejectMessage { get; private set; } = "Invalid object.";
        public bool AllowNone { get; set; }
        /// <summary>
        /// Ignored here: GetEntity accepts an entity on a locked layer whatever this is set to,
        /// while AutoCAD refuses such entities unless it is true.
        /// </summary>
        public bool AllowObjectOnLockedLayer { get; set; }
        public void SetRejectMessage(string message) => RejectMessage = message;
        /// <summary>
        /// Accepted here with no reject message set; AutoCAD throws unless SetRejectMessage was
        /// called first.
        /// </summary>
        public void AddAllowedClass(Type type, bool exactMatch) => allowed.Add((type, exactMatch));
        public void RemoveAllowedClass(Type type) => allowed.RemoveAll(a => a.Type == type);
        internal bool Allows(Type t) => allowed.Count == 0 || allowed.Any(a => a.Exact ? a.Type == t : a.Type.IsAssignableFrom(t));
    }

    public class PromptSelectionOptions
    {
        public string MessageForAdding { get; set; } = "Select objects";
        public string MessageForRemoval { get; set; }
        public bool SingleOnly { get; set; }
        public bool AllowDuplicates { get; set; }
        public bool RejectObjectsOnLockedLayers { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
    }

    public class PromptResult
    {
        internal PromptResult(PromptStatus status, string text) { Status = status; StringResult = text; }
        public PromptStatus Status { get; }
        public string StringResult { get; }
        public override string ToString() => $"({Status},{StringResult})";
    }

    public class PromptDoubleResult : PromptResult
    {
        internal PromptDoubleResult(PromptStatus status, string text, double value) : base(status, text) { Value = value; }
        public double Value { get; }
    }

    public class PromptIntegerResult : PromptResult
    {
        internal PromptIntegerResult(PromptStatus status, string text, int value) : base(status, text) { Value = value; }
        public int Value { get; }
    }

    public class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus status, string text, Point3d value) : base(status, text) { Value = value; }
        public Point3d Value { get; }
    }

    public class PromptEntityResult : PromptResult
    {
        internal PromptEntityResult(PromptStatus status, string text, ObjectId id, Point3d picked) : base(status, text) { ObjectId = id; PickedPoint = picked; }
        public ObjectId ObjectId { get; }
        public Point3d PickedPoint { get; }
    }

    public class SelectedObject
    {
        internal SelectedObject(ObjectId id) { ObjectId = id; }
        public ObjectId ObjectId { get; }
    }

    public class SelectionSet : IEnumerable
    {
        private readonly List<ObjectId> ids;
        internal SelectionSet(IEnumerable<ObjectId> ids) { this.ids = ids.ToList(); }
        public int Count => ids.Count;
        public SelectedObject this[int i] => new SelectedObject(ids[i]);
        public ObjectId[] GetObjectIds() => ids.ToArray();
        public static SelectionSet FromObjectIds(ObjectId[] ids) => new SelectionSet(ids);
        public IEnumerator GetEnumerator() => ids.Select(id => new SelectedObject(id)).ToList().GetEnumerator();
    }

    public class PromptSelectionResult : PromptResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value) : base(status, null) { Value = value; }
        public SelectionSet Value { get; }
    }

    public class SelectionFilter
    {
        public SelectionFilter(TypedValue[] values) { Values = values; }
        internal TypedValue[] Values { get; }

        /// <summary>Matches the object's DXF type name (code 0) and layer (code 8), with * wildcards and comma lists.</summary>
        internal bool Matches(Entity e)
        {
            // Only type (code 0) and layer (code 8) entries are tested, and every other code is
            // passed over; AutoCAD filters on any DXF code and on the logical and relational
            // operator entries. The fallback to the .NET type name has no counterpart in AutoCAD.
            foreach (var v in Values)
            {
                if (v.TypeCode == 0 && !Like(RXClass.GetClass(e.GetType()).DxfName, (string)v.Value) && !Like(e.GetType().Name, (string)v.Value)) return false;
                if (v.TypeCode == 8 && !Like(e.Layer, (string)v.Value)) return false;
            }
            return true;
        }

        internal static bool Like(string value, string patterns) =>
            patterns.Split(',').Any(p => System.Text.RegularExpressions.Regex.IsMatch(value ?? "", "^" + System.Text.RegularExpressions.Regex.Escape(p.Trim()).Replace("\\*", ".*").Replace("\\?", ".") + "$", System.Text.RegularExpressions.RegexOptions.IgnoreCase));
    }

    public partial class Editor
    {
        private readonly Document document;
        internal Editor(Document doc) { document = doc; }
        public Document Document => document;
        /// <summary>
        /// Fixed at true; in AutoCAD this is false while a command is active.
        /// </summary>
        public bool IsQuiescent => true;
        public Matrix3d CurrentUserCoordinateSystem { get; set; } = Matrix3d.Identity;

        public void WriteMessage(string message) => HostCommandLine.Write(message);
        public void WriteMessage(string message, params object[] parameter) => HostCommandLine.Write(string.Format(message, parameter));
        public void Regen() => GraphicsInterface.WorldDraw.Regen(document);
        /// <summary>
        /// Does nothing here; in AutoCAD it refreshes the display.
        /// </summary>
        public void UpdateScreen() { }
        // The implied (pickfirst) selection: the objects last set as selected, still in the drawing.
        private ObjectId[] implied = new ObjectId[0];
        public void SetImpliedSelection(ObjectId[] ids) { implied = ids ?? new ObjectId[0]; document.RaiseImpliedSelectionChanged(); }
        public PromptSelectionResult SelectImplied() => implied.Any(id => !id.IsErased)
            ? new PromptSelectionResult(PromptStatus.OK, new SelectionSet(implied.Where(id => !id.IsErased))) : new PromptSelectionResult(PromptStatus.Error, null);

        /// <summary>Runs each argument as an entry on the command line, the first one being a command.</summary>
        public void Command(params object[] parameter)
        {
            var entries = parameter.Select(p => p is double d ? d.ToString(CultureInfo.InvariantCulture) : p is Point3d pt ? FormattableString.Invariant($"{pt.X},{pt.Y},{pt.Z}") : Convert.ToString(p, CultureInfo.InvariantCulture)).ToList();
            if (entries.Count == 0) return;
            HostCommandLine.Queue(string.Join("\n", entries.Skip(1)) + (entries.Count > 1 ? "\n" : ""));
            HostCommandLine.RunCommand?.Invoke(entries[0]);
        }

        /// <summary>Prints the prompt, reads the next entry and echoes it. Null at the end of the input.</summary>
        private string Ask(string prompt)
        {
            HostCommandLine.Write("\n" + prompt);
            var line = HostCommandLine.ReadLine();
            HostCommandLine.Write((line ?? "*Cancel*") + Environment.NewLine);
            return line?.Trim();
        }

        private static bool Cancelled(string line) => line == null || line.Equals("*Cancel*", StringComparison.OrdinalIgnoreCase);

        public PromptResult GetString(string message) => GetString(new PromptStringOptions(message));
        public PromptResult GetString(PromptStringOptions options)
        {
            var line = Ask(options.Text);
            if (Cancelled(line)) return new PromptResult(PromptStatus.Cancel, null);
            if (line.Length == 0)
                return options.UseDefaultValue ? new PromptResult(PromptStatus.OK, options.DefaultValue) : new PromptResult(PromptStatus.OK, string.Empty);
            var kw = options.Keywords.Count > 0 ? options.Keywords.Match(line) : null;
            return kw != null ? new PromptResult(PromptStatus.Keyword, kw.GlobalName) : new PromptResult(PromptStatus.OK, options.AllowSpaces ? line : line.Split(' ')[0]);
        }

        public PromptResult GetKeywords(string message, params string[] globalKeywords)
        {
            var options = new PromptKeywordOptions(message);
            foreach (var k in globalKeywords) options.Keywords.Add(k);
            return GetKeywords(options);
        }
        public PromptResult GetKeywords(PromptKeywordOptions options)
        {
            while (true)
            {
                var line = Ask(options.Text + (options.Keywords.Default != null ? "<" + options.Keywords.Default + "> " : ""));
                if (Cancelled(line)) return new PromptResult(PromptStatus.Cancel, null);
                if (line.Length == 0)
                {
                    if (options.Keywords.Default != null) return new PromptResult(PromptStatus.OK, options.Keywords.Default);
                    if (options.AllowNone) return new PromptResult(PromptStatus.None, string.Empty);
                    continue;
                }
                var kw = options.Keywords.Match(line);
                if (kw != null) return new PromptResult(PromptStatus.OK, kw.GlobalName);
                if (options.AllowArbitraryInput) return new PromptResult(PromptStatus.OK, line);
                WriteMessage("\nInvalid option keyword.");
            }
        }

        public PromptDoubleResult GetDouble(string message) => GetDouble(new PromptDoubleOptions(message));
        /// <summary>
        /// Only a typed number is read here; AutoCAD also lets the user give a distance by picking
        /// two points.
        /// </summary>
        public PromptDoubleResult GetDistance(PromptDistanceOptions options) => GetDouble(options);
        public PromptDoubleResult GetDouble(PromptDoubleOptions options)
        {
            while (true)
            {
                var line = Ask(options.Text + (options.UseDefaultValue ? "<" + options.DefaultValue.ToString(CultureInfo.InvariantCulture) + "> " : ""));
                if (Cancelled(line)) return new PromptDoubleResult(PromptStatus.Cancel, null, 0);
                if (line.Length == 0)
                {
                    if (options.UseDefaultValue) return new PromptDoubleResult(PromptStatus.OK, null, options.DefaultValue);
                    if (options.AllowNone) return new PromptDoubleResult(PromptStatus.None, null, 0);
                    continue;
                }
                var kw = options.Keywords.Count > 0 ? options.Keywords.Match(line) : null;
                if (kw != null) return new PromptDoubleResult(PromptStatus.Keyword, kw.GlobalName, 0);
                if (double.TryParse(line, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) && (options.AllowNegative || d >= 0) && (options.AllowZero || d != 0))
                    return new PromptDoubleResult(PromptStatus.OK, null, d);
                WriteMessage("\nRequires a valid number.");
            }
        }

        public PromptIntegerResult GetInteger(string message) => GetInteger(new PromptIntegerOptions(message));
        public PromptIntegerResult GetInteger(PromptIntegerOptions options)
        {
            while (true)
            {
                var line = Ask(options.Text + (options.UseDefaultValue ? "<" + options.DefaultValue + "> " : ""));
                if (Cancelled(line)) return new PromptIntegerResult(PromptStatus.Cancel, null, 0);
                if (line.Length == 0)
                {
                    if (options.UseDefaultValue) return new PromptIntegerResult(PromptStatus.OK, null, options.DefaultValue);
                    if (options.AllowNone) return new PromptIntegerResult(PromptStatus.None, null, 0);
                    continue;
                }
                var kw = options.Keywords.Count > 0 ? options.Keywords.Match(line) : null;
                if (kw != null) return new PromptIntegerResult(PromptStatus.Keyword, kw.GlobalName, 0);
                if (int.TryParse(line, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) && i >= options.LowerLimit && i <= options.UpperLimit
                    && (options.AllowNegative || i >= 0) && (options.AllowZero || i != 0))
                    return new PromptIntegerResult(PromptStatus.OK, null, i);
                WriteMessage("\nRequires an integer value.");
            }
        }

        public PromptPointResult GetPoint(string message) => GetPoint(new PromptPointOptions(message));
        public PromptPointResult GetPoint(PromptPointOptions options)
        {
            while (true)
            {
                var line = Ask(options.Text);
                if (Cancelled(line)) return new PromptPointResult(PromptStatus.Cancel, null, Point3d.Origin);
                if (line.Length == 0)
                {
                    if (options.AllowNone) return new PromptPointResult(PromptStatus.None, null, Point3d.Origin);
                    continue;
                }
                var kw = options.Keywords.Count > 0 ? options.Keywords.Match(line) : null;
                if (kw != null) return new PromptPointResult(PromptStatus.Keyword, kw.GlobalName, Point3d.Origin);
                if (TryParsePoint(line, out var p)) { MoveCursorTo(p); return new PromptPointResult(PromptStatus.OK, null, p); }
                WriteMessage("\nInvalid point.");
            }
        }

        /// <summary>
        /// Only absolute "x,y" or "x,y,z" is read, with z as 0 when two values are given; the
        /// relative (@) and polar (&lt;) entries that AutoCAD's command line accepts fail here.
        /// </summary>
        internal static bool TryParsePoint(string text, out Point3d point)
        {
            var parts = text.Split(',');
            var values = new double[3];
            point = Point3d.Origin;
            if (parts.Length < 2 || parts.Length > 3) return false;
            for (int i = 0; i < parts.Length; i++)
                if (!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i])) return false;
            point = new Point3d(values[0], values[1], values[2]);
            return true;
        }

        private ObjectId ByHandle(string text)
        {
            if (!long.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var h)) return ObjectId.Null;
            return document.Database.TryGetObjectId(new Handle(h), out var id) && !id.IsErased ? id : ObjectId.Null;
        }

        /// <summary>Picks an entity by its handle (hex); the picked point is the entity's first point where it has one.</summary>
        public PromptEntityResult GetEntity(string message) => GetEntity(new PromptEntityOptions(message));
        public PromptEntityResult GetEntity(PromptEntityOptions options)
        {
            while (true)
            {
                var line = Ask(options.Text);
                if (Cancelled(line)) return new PromptEntityResult(PromptStatus.Cancel, null, ObjectId.Null, Point3d.Origin);
                if (line.Length == 0)
                {
                    if (options.AllowNone) return new PromptEntityResult(PromptStatus.None, null, ObjectId.Null, Point3d.Origin);
                    continue;
                }
                var kw = options.Keywords.Count > 0 ? options.Keywords.Match(line) : null;
                if (kw != null) return new PromptEntityResult(PromptStatus.Keyword, kw.GlobalName, ObjectId.Null, Point3d.Origin);
                var id = ByHandle(line);
                if (id.IsNull || id.Target is not Entity entity) { WriteMessage("\nNo object found."); continue; }
                if (!options.Allows(entity.GetType())) { WriteMessage("\n" + options.RejectMessage); continue; }
                var picked = entity is Curve c ? c.StartPoint : Point3d.Origin;
                return new PromptEntityResult(PromptStatus.OK, null, id, picked);
            }
        }

        private IEnumerable<ObjectId> ModelSpace => ((BlockTableRecord)document.Database.ModelSpaceId.Target).Cast<ObjectId>();

        /// <summary>ALL, a type name, or handles separated by spaces or commas.</summary>
        public PromptSelectionResult GetSelection() => GetSelection(new PromptSelectionOptions(), null);
        public PromptSelectionResult GetSelection(SelectionFilter filter) => GetSelection(new PromptSelectionOptions(), filter);
        public PromptSelectionResult GetSelection(PromptSelectionOptions options) => GetSelection(options, null);
        /// <summary>
        /// Keywords, MessageForRemoval, AllowDuplicates and RejectObjectsOnLockedLayers are not
        /// read: keyword entry is not offered, duplicates are always dropped by Distinct, and
        /// objects on locked layers are kept.
        /// </summary>
        public PromptSelectionResult GetSelection(PromptSelectionOptions options, SelectionFilter filter)
        {
            var line = Ask((options.MessageForAdding ?? "Select objects") + ": ");
            if (Cancelled(line)) return new PromptSelectionResult(PromptStatus.Cancel, null);
            if (line.Length == 0) return new PromptSelectionResult(PromptStatus.Error, null);
            IEnumerable<ObjectId> ids;
            if (line.Equals("ALL", StringComparison.OrdinalIgnoreCase))
                ids = ModelSpace;
            else if (line.Split(' ', ',').All(t => t.Length == 0 || !ByHandle(t).IsNull))
                ids = line.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(ByHandle);
            else
                ids = ModelSpace.Where(id => SelectionFilter.Like(id.Target.GetType().Name, line) || SelectionFilter.Like(RXClass.GetClass(id.Target.GetType()).DxfName, line));
            var selected = ids.Where(id => id.Target is Entity e && (filter == null || filter.Matches(e))).Distinct().ToList();
            if (options.SingleOnly) selected = selected.Take(1).ToList();
            return selected.Count == 0 ? new PromptSelectionResult(PromptStatus.Error, null) : new PromptSelectionResult(PromptStatus.OK, new SelectionSet(selected));
        }

        public PromptSelectionResult SelectAll() => SelectAll(null);
        /// <summary>
        /// Only model space is searched here, while AutoCAD's SelectAll takes the matching objects
        /// of the whole drawing, paper space included.
        /// </summary>
        public PromptSelectionResult SelectAll(SelectionFilter filter)
        {
            var selected = ModelSpace.Where(id => filter == null || filter.Matches((Entity)id.Target)).ToList();
            return selected.Count == 0 ? new PromptSelectionResult(PromptStatus.Error, null) : new PromptSelectionResult(PromptStatus.OK, new SelectionSet(selected));
        }
    }
}
