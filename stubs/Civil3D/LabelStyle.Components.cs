// Stand-in for the text components of Civil label styles (owned by their style, in order), the export of
// a style to another drawing, and the general note label styles.
using System.Text.Json.Nodes;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil
{
    public enum StyleConflictResolverType { Override = 0 }
}

namespace Autodesk.Civil.DatabaseServices.Styles
{
    /// <summary>A text component of a label style, known by its name.</summary>
    public partial class LabelStyleTextComponent : Autodesk.AutoCAD.DatabaseServices.DBObject
    {
        internal string Name { get; set; } = string.Empty;
        protected internal override void ReadData(JsonObject data) => Name = (string)data["name"] ?? "";
        protected internal override void WriteData(JsonObject data) => data["name"] = Name;
    }

    public partial class LabelStyle
    {
        internal ObjectIdCollection TextComponentIds => new ObjectIdCollection(Database.AllObjects.OfType<LabelStyleTextComponent>()
            .Where(c => c.OwnerId == ObjectId && !c.IsErased).OrderBy(c => c.Handle.Value).Select(c => c.ObjectId));

        /// <summary>
        /// Copies the style with its text components into the other drawing; a style of the same name and
        /// collection there is overridden (its components replaced).
        /// </summary>
        public void ExportTo(Database targetDb, StyleConflictResolverType resolver)
        {
            var target = targetDb.AllObjects.OfType<LabelStyle>().FirstOrDefault(s => !s.IsErased && s.Name == Name && s.Collection == Collection);
            if (target == null)
            {
                target = new LabelStyle { Name = Name, Collection = Collection };
                targetDb.AddObject(target, targetDb.NamedObjectsDictionaryId);
            }
            else
                foreach (ObjectId id in target.TextComponentIds) id.Target.Erase();
            foreach (ObjectId id in TextComponentIds)
            {
                var component = (LabelStyleTextComponent)id.Target;
                targetDb.AddObject(new LabelStyleTextComponent { Name = component.Name }, target.ObjectId);
            }
        }
    }

    public partial class LabelStyleCollection
    {
        public bool Contains(string name) => this.Any(id => ((LabelStyle)id.Target).Name == name);
    }

    public partial class LabelStylesRoot
    {
        public LabelStyleCollection GeneralNoteLabelStyles => new LabelStyleCollection(database, nameof(GeneralNoteLabelStyles));
    }
}
