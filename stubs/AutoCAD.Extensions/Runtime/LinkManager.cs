// Stand-in for AutoCAD.Extensions.Runtime.LinkManager: links objects to the objects that depend on them,
// keeps the links in the drawing (named objects dictionary, under the manager's name), and when a linked
// object was changed hands its dependents to UpdateLinkedEntities once the outermost transaction ends.
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using NLog;

namespace AutoCAD.Extensions.Runtime
{
    public abstract class LinkManager
    {
        private readonly Dictionary<ObjectId, HashSet<ObjectId>> dependents = new Dictionary<ObjectId, HashSet<ObjectId>>();
        private readonly HashSet<ObjectId> pending = new HashSet<ObjectId>();
        private bool updating;

        protected LinkManager(Document document, string name, ILogger logger)
        {
            Document = document;
            Name = name;
            Logger = logger;
            var db = document.Database;
            using (var ta = db.TransactionManager.StartTransaction())
            {
                var nod = (DBDictionary)ta.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
                if (nod.Contains(name))
                    foreach (var entry in (DBDictionary)ta.GetObject(nod.GetAt(name), OpenMode.ForRead))
                        foreach (var from in ((Xrecord)ta.GetObject(entry.Value, OpenMode.ForRead)).Data ?? new ResultBuffer())
                            if (ExtensionDictionary.ToObjectId(db, entry.Key) is var to && !to.IsNull && ExtensionDictionary.ToObjectId(db, from.Value) is var f && !f.IsNull)
                                Dependents(f).Add(to);
                ta.Commit();
            }
            db.ObjectModified += (s, e) =>
            {
                if (!updating && dependents.TryGetValue(e.DBObject.ObjectId, out var tos))
                    pending.UnionWith(tos);
            };
            db.TransactionManager.TransactionEnded += (s, e) =>
            {
                if (updating || pending.Count == 0 || db.TransactionManager.NumberOfActiveTransactions > 0)
                    return;
                var tos = pending.Where(id => id.IsValid && !id.IsErased).ToList();
                pending.Clear();
                updating = true;
                try { UpdateLinkedEntities(tos); }
                catch (System.Exception ex) { Logger?.Error(ex, Name); }
                finally { updating = false; }
            };
        }

        public Document Document { get; }
        public string Name { get; }
        protected ILogger Logger { get; }

        /// <summary>Makes "to" depend on "from": a change of "from" updates "to".</summary>
        public void Link(ObjectId from, ObjectId to)
        {
            if (!Dependents(from).Add(to))
                return;
            var db = Document.Database;
            using (var ta = db.TransactionManager.StartTransaction())
            {
                var nod = (DBDictionary)ta.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);
                if (!nod.Contains(Name))
                    nod.SetAt(Name, new DBDictionary());
                var links = (DBDictionary)ta.GetObject(nod.GetAt(Name), OpenMode.ForWrite);
                var froms = dependents.Where(kv => kv.Value.Contains(to)).Select(kv => new TypedValue((int)DxfCode.SoftPointerId, kv.Key)).ToArray();
                var key = to.Handle.ToString();
                if (links.Contains(key))
                    ((Xrecord)ta.GetObject(links.GetAt(key), OpenMode.ForWrite)).Data = new ResultBuffer(froms);
                else
                    links.SetAt(key, new Xrecord { Data = new ResultBuffer(froms) });
                ta.Commit();
            }
        }

        private HashSet<ObjectId> Dependents(ObjectId from) =>
            dependents.TryGetValue(from, out var set) ? set : dependents[from] = new HashSet<ObjectId>();

        /// <summary>Called with the live dependents of the objects that were changed.</summary>
        protected abstract void UpdateLinkedEntities(IEnumerable<ObjectId> tos);
    }
}
