/*
 * Creates and edits bus bays from the command line. BUSBAY finds the main alignment by name and
 * asks side, direction and dynamic link as keywords. It then asks the bus bay type and builds the
 * bay through BusBayMain. The bay's data is stored on the new object, which is linked to its main
 * alignment when dynamic link is Yes. BUSBAYEDIT reads that stored data back from a picked
 * alignment and hands it with fresh settings to EditBusBay. Each document gets its link manager on
 * load or on creation.
 */
using System.Linq;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.DatabaseServices;

using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Runtime;

using BusBay.Model.Common;
using BusBay.Model.Linking;
using BusBay.Model.Model;

namespace BusBay.Model
{
    /// <summary>
    /// The starts of the bus bays: BUSBAY creates one, BUSBAYEDIT rebuilds a picked one from its stored data;
    /// each document has its BusBayLinkManager, which rebuilds the linked bays when their main alignment changes.
    /// The choices the dialog would offer are asked on the command line.
    /// </summary>
    public class BusBayCommands : IExtensionApplication
    {
        public void Initialize()
        {
            // Documents open at load time are covered by this loop, and the DocumentCreated
            // handler covers documents opened afterwards.
            foreach (Document document in Application.DocumentManager)
            {
                DocumentEventHandlers.Get<BusBayLinkManager>(document);
            }
            Application.DocumentManager.DocumentCreated += (s, e) => DocumentEventHandlers.Get<BusBayLinkManager>(e.Document);
        }

        public void Terminate()
        {
        }

        [CommandMethod("BUSBAY")]
        public static void CreateBusBay()
        {
            var editor = Application.DocumentManager.MdiActiveDocument.Editor;
            var name = editor.GetString(new PromptStringOptions("\nMain alignment name") { AllowSpaces = true });
            if (name.Status != PromptStatus.OK)
            {
                return;
            }
            // Exact, case-sensitive name match. If there is none, the default id fails the IsNull
            // test below.
            var mainAlignment = TransactionHelper.Wrap(ta => HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Alignment>()
                .FirstOrDefault(id => ((Alignment)ta.GetObject(id, OpenMode.ForRead)).Name == name.StringResult));
            if (mainAlignment.IsNull)
            {
                editor.WriteMessage("\nNo alignment named " + name.StringResult + ".\n");
                return;
            }
            // Each question is asked only if the one before was answered. A null dynamicLink
            // therefore means some answer was cancelled, and a non-null one means all three have
            // values.
            var side = Ask<Side>(editor, "\nSide");
            var direction = side == null ? null : Ask<Direction>(editor, "\nDirection");
            var dynamicLink = direction == null ? null : Ask<YesNO>(editor, "\nDynamic link");
            if (dynamicLink != null)
            {
                Create(mainAlignment, side.Value, direction.Value, dynamicLink.Value);
            }
        }

        /// <summary>The enum's members as keywords, its first (the model's default) taken on Enter; null when cancelled.</summary>
        private static T? Ask<T>(Editor editor, string message) where T : struct, Enum
        {
            // The enum's names become the keywords, and Enum.Parse maps the chosen one back. For
            // an enum with members A and B, the prompt offers A/B and Enter gives A.
            var options = new PromptKeywordOptions(message);
            foreach (var value in Enum.GetNames<T>())
            {
                options.Keywords.Add(value);
            }
            options.Keywords.Default = Enum.GetNames<T>()[0];
            var result = editor.GetKeywords(options);
            return result.Status == PromptStatus.OK ? Enum.Parse<T>(result.StringResult) : null;
        }

        private static void Create(ObjectId<Alignment> mainAlignment, Side side, Direction direction, YesNO dynamicLink)
        {
            var document = Application.DocumentManager.MdiActiveDocument;
            var editor = document.Editor;
            // The enums are passed as their integer values, and the text arguments stay empty. The
            // main alignment is set afterwards, before the types are listed.
            var settings = new Settings("", "", "", (int)side, (int)direction, "", (int)dynamicLink);
            settings.MainAlignment = mainAlignment;

            var types = settings.BusBayTypes.Select(b => b.Name).ToList();
            // Enter takes the first type name. An unknown name is rejected just below.
            var type = editor.GetString(new PromptStringOptions("\nBus bay type [" + string.Join("/", types) + "]") { AllowSpaces = true, DefaultValue = types.FirstOrDefault(), UseDefaultValue = true });
            if (type.Status != PromptStatus.OK)
            {
                return;
            }
            settings.SelectedBusBay = settings.BusBayTypes.FirstOrDefault(b => b.Name == type.StringResult);
            if (settings.SelectedBusBay == null)
            {
                editor.WriteMessage("\nNo bus bay type named " + type.StringResult + ".\n");
                return;
            }

            // The bay is built with the station the settings hold before picking. The station is
            // picked afterwards, and it is copied back below.
            var busBay = new BusBayMain(settings.SelectedBusBay, settings.SelectedSide, settings.PickedStation, settings.SelectedDirection, settings.MainAlignment, settings.DynamicLink);
            settings.PickedStation = busBay.GetMouseStation(settings);
            var busBayId = busBay.CreateBusBay(settings);
            if (busBayId.IsNull)
            {
                editor.WriteMessage("\nThe bus bay could not be created.\n");
                return;
            }
            // The picked station is copied onto the bay before its data is stored, so the stored
            // data holds the station actually used.
            busBay.PickedStation = settings.PickedStation;
            TransactionHelper.Wrap(ta => ExtensionDictionaryHelper.SetBusBayData(busBayId, busBay));
            if (settings.DynamicLink == YesNO.Yes)
            {
                // Only the main alignment is linked. The manager reacts to changes of that
                // alignment alone.
                DocumentEventHandlers.Get<BusBayLinkManager>(document).Link(settings.MainAlignment, busBayId);
            }
            // The station is shown with two decimals, so 123.456 prints as 123.46.
            editor.WriteMessage($"\nBus bay {busBayId.Handle} created at station {settings.PickedStation:0.00}.\n");
        }

        [CommandMethod("BUSBAYEDIT")]
        public static void EditBusBay()
        {
            var editor = Application.DocumentManager.MdiActiveDocument.Editor;
            var options = new PromptEntityOptions("\nSelect bus bay alignment");
            options.SetRejectMessage("\nThe object is no alignment.");
            // Passing true allows only the Alignment class itself, so derived classes are rejected
            // with the message above.
            options.AddAllowedClass(typeof(Alignment), true);
            var result = editor.GetEntity(options);
            if (result.Status != PromptStatus.OK)
            {
                return;
            }
            // The stored data is read and the bay is edited inside one transaction.
            TransactionHelper.Wrap(ta => Edit(ta, result.ObjectId, editor));
        }

        private static void Edit(Transaction ta, ObjectId busBayId, Editor editor)
        {
            // An alignment without bus bay data yields a null AlignmentID, which is how other
            // alignments are told apart.
            var busBay = ExtensionDictionaryHelper.GetBusBayData(busBayId);
            if (busBay.AlignmentID.IsNull)
            {
                editor.WriteMessage("\nThe alignment is no bus bay.\n");
                return;
            }
            var busBayAlignment = (Alignment)ta.GetObject(busBayId, OpenMode.ForRead);
            var mainAlignment = (Alignment)ta.GetObject(busBay.AlignmentID, OpenMode.ForRead);
            // New settings are built from the stored data and both alignments, so the edit starts
            // from the values saved at creation.
            var settings = new Settings(busBay, busBayAlignment, mainAlignment, "");
            busBay.EditBusBay(ta, busBayId, settings);
        }
    }
}
