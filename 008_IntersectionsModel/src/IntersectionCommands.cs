/*
 * Sets up both drop link managers for each document, and lets the commands collect their settings
 * on the command line. AskSettings fills one IntersectionSettings object: names are read first,
 * then ids and derived values are looked up inside a single transaction. The object is then handed
 * to SmallDrop, BigDrop or Widening. When a new drop comes back and the settings have dynamic link
 * on, its id is linked in the active document's matching manager to five alignment ids taken from
 * the same settings. Editing takes its settings from the picked drop instead, and it passes the
 * old drop's id to CreateDrop.
 */
using System.Collections.Generic;
using System.Linq;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Intersections.Model.Common;
using Intersections.Model.Linking;
using Intersections.Model.Settings;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Surface = Autodesk.Civil.DatabaseServices.Surface;

namespace Intersections.Model
{
    /// <summary>
    /// The starts of the intersection tools. What the dialog would set comes from the command line:
    /// the intersection and its curb return by name, and a surface for the elevations; everything else
    /// keeps the defaults of the settings. Each document gets its two link managers, and a drop made
    /// with its dynamic link on is linked to the alignments it is built from.
    /// </summary>
    public class IntersectionCommands : IExtensionApplication
    {
        public void Initialize()
        {
            // Documents that are already open when the assembly loads are covered by this loop,
            // and the DocumentCreated handler covers documents opened later, so every document has
            // its managers before any command links into them.
            foreach (Document doc in AcApp.DocumentManager)
                CreateLinkManagers(doc);
            AcApp.DocumentManager.DocumentCreated += (s, e) => CreateLinkManagers(e.Document);
        }

        public void Terminate() { }

        private static void CreateLinkManagers(Document doc)
        {
            // The returned managers are discarded, because these calls only serve to have Get
            // provide them for the document.
            DocumentEventHandlers.Get<LinkManagerSmallDrop>(doc);
            DocumentEventHandlers.Get<LinkManagerBigDrop>(doc);
        }

        [CommandMethod("INTERSECTIONSMALLDROP")]
        public static void CreateSmallDrop()
        {
            var settings = AskSettings();
            if (settings == null) return;
            // A new drop is created with true and a null old id; EditDrop passes false and the
            // stored old id instead. A null result means nothing was built, so nothing is linked.
            var drop = new SmallDrop(settings).CreateDrop(true, ObjectId.Null);
            if (!drop.IsNull && settings.IsDynamicLink)
                Link(DocumentEventHandlers.Get<LinkManagerSmallDrop>(AcApp.DocumentManager.MdiActiveDocument), settings, drop);
        }

        [CommandMethod("INTERSECTIONBIGDROP")]
        public static void CreateBigDrop()
        {
            var settings = AskSettings();
            if (settings == null) return;
            var drop = new BigDrop(settings).CreateDrop(true, ObjectId.Null);
            // BigDrop returns a tuple, or null when nothing was built. Only its first item, the
            // drop id, is linked.
            if (drop != null && settings.IsDynamicLink)
                Link(DocumentEventHandlers.Get<LinkManagerBigDrop>(AcApp.DocumentManager.MdiActiveDocument), settings, drop.Item1);
        }

        [CommandMethod("INTERSECTIONWIDENING")]
        public static void AddWidening()
        {
            var settings = AskSettings();
            if (settings == null) return;
            new Widening(settings).AddWidening();
        }

        [CommandMethod("INTERSECTIONEDITDROP")]
        public static void EditDrop()
        {
            // Returns null when nothing fitting is picked. IsAddSmallDrop then chooses the
            // builder, and no links are added here.
            var settings = CivilHelper.PickDropOrTriangle();
            if (settings == null) return;
            if (settings.IsAddSmallDrop)
                new SmallDrop(settings).CreateDrop(false, settings.OldDropID);
            else
                new BigDrop(settings).CreateDrop(false, settings.OldDropID);
        }

        [CommandMethod("INTERSECTIONDELETEDROPS")]
        public static void DeleteDrops() => DropHelper.DeleteAllDrops();

        /// <summary>The settings for the intersection and curb return named on the command line; null when cancelled.</summary>
        private static IntersectionSettings AskSettings()
        {
            var ed = AcApp.DocumentManager.MdiActiveDocument.Editor;
            var settings = new IntersectionSettings();
            var intersection = Choose(ed, "Intersection", settings.Intersections);
            if (intersection == null) return null;
            settings.SelectedIntersection = intersection;
            var curb = Choose(ed, "Curb return", settings.CurbAlignments);
            if (curb == null) return null;
            settings.SelectedCurbAlignment = curb;
            // Pressing Enter gives an empty string, which leaves SurfaceID at its default, so the
            // drop is made without a surface.
            var surface = ed.GetString(new PromptStringOptions("\nSurface name <none>") { AllowSpaces = true });
            if (surface.Status != PromptStatus.OK) return null;
            TransactionHelper.Wrap(ta =>
            {
                // All lookups share one transaction: the curb alignment is found by its name
                // within the chosen intersection before UpdateSettings and UpdateAlpha run.
                settings.CurbAlignmentID = CivilHelper.GetCurbAlignmentByName(ta, settings.IntersectionID, curb);
                settings.UpdateSettings(ta);
                settings.UpdateAlpha(ta);
                if (surface.StringResult.Length > 0)
                    settings.SurfaceID = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Surface>()
                        .FirstOrDefault(id => ((Surface)ta.GetObject(id, OpenMode.ForRead)).Name == surface.StringResult);
            });
            return settings;
        }

        /// <summary>One of the names (Enter takes the first); null when cancelled or unknown.</summary>
        private static string Choose(Editor ed, string what, List<string> names)
        {
            // With an empty list there is no default to offer, so the command stops before
            // prompting.
            if (names.Count == 0)
            {
                ed.WriteMessage($"\nNo {what.ToLower()} in the drawing.\n");
                return null;
            }
            // For names A and B the prompt reads "Intersection [A/B] <A>".
            var result = ed.GetString(new PromptStringOptions($"\n{what} [{string.Join("/", names)}] <{names[0]}>") { AllowSpaces = true });
            if (result.Status != PromptStatus.OK) return null;
            // An empty answer takes the first name. The check that follows is case-sensitive, so
            // "a" does not match A.
            var name = result.StringResult.Length == 0 ? names[0] : result.StringResult;
            if (names.Contains(name)) return name;
            ed.WriteMessage($"\nNo {what.ToLower()} named {name}.\n");
            return null;
        }

        /// <summary>A change of any alignment the drop is built from rebuilds it.</summary>
        private static void Link(LinkManager manager, IntersectionSettings settings, ObjectId drop)
        {
            // The same drop is linked once for each of the five source ids.
            foreach (ObjectId from in new ObjectId[] { settings.MainAlignment, settings.SecondaryAlignment, settings.LeftOffsetAlignment, settings.RightOffsetAlignment, settings.CurbAlignmentID })
                manager.Link(from, drop);
        }
    }
}
