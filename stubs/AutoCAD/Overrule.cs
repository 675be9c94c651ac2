// Stand-in for Autodesk.AutoCAD.Runtime.Overrule and GraphicsInterface.DrawableOverrule: overrules added
// per RX class, applied (while Overruling is on) to the objects of that class that pass their filters
// (XData application, object ids, IsApplicable). DrawableOverrule.Draw is how the host draws an object.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.Runtime
{
    public abstract partial class Overrule : RXObject
    {
        private static readonly List<(RXClass Class, Overrule Overrule)> added = new List<(RXClass, Overrule)>();
        private string xdataApplication;
        private HashSet<ObjectId> ids;

        public static bool Overruling { get; set; }

        public static void AddOverrule(RXClass targetClass, Overrule overrule, bool addAtHead)
        {
            if (addAtHead) added.Insert(0, (targetClass, overrule));
            else added.Add((targetClass, overrule));
        }

        public static void RemoveOverrule(RXClass targetClass, Overrule overrule)
        {
            if (added.RemoveAll(a => a.Class == targetClass && a.Overrule == overrule) == 0)
                throw new Exception(ErrorStatus.KeyNotFound, "The overrule was not added.");
        }

        public void SetXDataFilter(string application) => xdataApplication = application;
        public void SetIdFilter(ObjectId[] objectIds) => ids = new HashSet<ObjectId>(objectIds);

        public virtual bool IsApplicable(RXObject overruledSubject) => true;

        /// <summary>The overrules of type T that apply to the object, first added first.</summary>
        public static IEnumerable<T> For<T>(DBObject obj) where T : Overrule =>
            !Overruling ? Enumerable.Empty<T>() : added.Where(a => obj.GetRXClass().IsDerivedFrom(a.Class)).Select(a => a.Overrule).OfType<T>()
                .Where(o => (o.xdataApplication == null || obj.GetXDataForApplication(o.xdataApplication) != null)
                    && (o.ids == null || o.ids.Contains(obj.ObjectId)) && o.IsApplicable(obj));
    }
}

namespace Autodesk.AutoCAD.GraphicsInterface
{
    /// <summary>What an object draws: the host counts the drawing calls.</summary>
    public partial class WorldDraw
    {
        public int Drawn { get; set; }
    }

    public abstract partial class DrawableOverrule : Overrule
    {
        public virtual bool WorldDraw(Drawable drawable, WorldDraw wd) => drawable.WorldDraw(wd);

        /// <summary>Draws the object through the first drawable overrule that applies; false where nothing is drawn.</summary>
        public static bool Draw(DBObject obj)
        {
            var wd = new WorldDraw();
            var overrule = For<DrawableOverrule>(obj).FirstOrDefault();
            if (overrule != null) overrule.WorldDraw(obj, wd);
            else obj.WorldDraw(wd);
            return wd.Drawn > 0;
        }
    }
}
