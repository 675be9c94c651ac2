// Stand-in for AutoCAD's overrules (Autodesk.AutoCAD.Runtime.Overrule, GraphicsInterface.DrawableOverrule)
// and the world draw of a regen: an overrule registered for a class and passing its filters takes the
// drawing of the objects; where it draws nothing, the object is hidden. Editor.Regen writes which
// objects of the model space were shown and which hidden.
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autodesk.AutoCAD.Runtime
{
    public abstract partial class Overrule : RXObject
    {
        private static readonly List<(RXClass Class, Overrule Overrule)> registered = new List<(RXClass, Overrule)>();
        private readonly List<Func<DBObject, bool>> filters = new List<Func<DBObject, bool>>();

        public static bool Overruling { get; set; }

        public static void AddOverrule(RXClass targetClass, Overrule overrule, bool bAddAtLast)
        {
            if (overrule == null) throw new ArgumentNullException(nameof(overrule));
            if (bAddAtLast) registered.Add((targetClass, overrule));
            else registered.Insert(0, (targetClass, overrule));
        }

        public static void RemoveOverrule(RXClass targetClass, Overrule overrule)
        {
            if (overrule == null) throw new ArgumentNullException(nameof(overrule));
            registered.RemoveAll(r => r.Class == targetClass && r.Overrule == overrule);
        }

        /// <summary>Only the objects with these ids are overruled.</summary>
        public void SetIdFilter(ObjectId[] ids)
        {
            var set = new HashSet<ObjectId>(ids);
            filters.Add(o => set.Contains(o.ObjectId));
        }

        /// <summary>The overrules that take the object, first registered first, while overruling is on.</summary>
        internal static IEnumerable<Overrule> For(DBObject obj) => Overruling
            ? registered.Where(r => RXClass.GetClass(obj.GetType()).IsDerivedFrom(r.Class) && r.Overrule.filters.All(f => f(obj))).Select(r => r.Overrule).ToList()
            : Enumerable.Empty<Overrule>();
    }
}

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public partial class DrawableOverrule : Runtime.Overrule
    {
        /// <summary>Draws the object as it is.</summary>
        public virtual bool WorldDraw(Drawable drawable, WorldDraw wd)
        {
            wd.Drawn = true;
            return true;
        }
    }

    /// <summary>The drawing of one object in a regen: whether anything was drawn.</summary>
    public partial class WorldDraw
    {
        internal bool Drawn { get; set; }

        /// <summary>An object is drawn unless a drawable overrule takes it and draws nothing.</summary>
        internal static bool IsShown(DBObject obj)
        {
            var overrule = Runtime.Overrule.For(obj).OfType<DrawableOverrule>().FirstOrDefault();
            if (overrule == null) return true;
            var wd = new WorldDraw();
            overrule.WorldDraw(obj, wd);
            return wd.Drawn;
        }

        internal static void Regen(Document doc)
        {
            var space = (BlockTableRecord)doc.Database.ModelSpaceId.Target;
            var objects = space.Select(id => id.Target).Where(o => o is Entity e && e.Visible).ToList();
            var hidden = objects.Where(o => !IsShown(o)).Select(o => o.Handle.ToString()).ToList();
            HostCommandLine.Write($"\nRegenerating model: {objects.Count - hidden.Count} shown, {hidden.Count} hidden" + (hidden.Count > 0 ? " (" + string.Join(" ", hidden) + ")" : "") + ".\n");
        }
    }
}
