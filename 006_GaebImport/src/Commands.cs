/*
 * Command-line versions of the GAEB import, unassign and corridor dialogs, plus commands for
 * labels, a phase filter and the phase list. ReadItems loads a GAEB file and numbers every item
 * with its ordinal position. ChooseItems then asks, item by item, for a layer and optionally a
 * phase, and the filled model goes to GaebExtendedDataProperties to add or delete properties.
 * Everything here reads the active editor through Ed and the phase list through Phases(). Both are
 * fetched again on every use, so a change made by GAEBPHASES shows up at the next prompt.
 * Positions must be set before any prompt or lookup uses item.Position.
 */
using System.IO;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.DatabaseServices;
using Gaeb.Toolbox;
using GaebImport.Model.Common;
using GaebImport.Model.Helpers;
using GaebImport.Model.ViewModels;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace GaebImport.Model
{
    /// <summary>
    /// The starts of the GAEB import. The choices of the import and corridor dialogs (file, layer and
    /// phase of each item, corridor nodes) are asked on the command line.
    /// </summary>
    public class Commands
    {
        /// <summary>The construction phases are kept in the drawing property, separated by this.</summary>
        public const char PhaseSeparator = ';';

        /// <summary>
        /// Fetched again on every access, so each prompt goes to whichever document is active at
        /// that moment.
        /// </summary>
        private static Editor Ed => AcApp.DocumentManager.MdiActiveDocument.Editor;

        [CommandMethod("GAEBIMPORT")]
        public static void Import()
        {
            // true also asks a phase per item; null means the file was unreadable or a prompt was
            // cancelled, and nothing is assigned.
            var model = ChooseItems(true);
            if (model == null) return;
            // Labels are read from the drawing before properties are assigned; AssignCorridor
            // keeps the same order.
            GaebLabels.ImportLabelFromDwg();
            GaebExtendedDataProperties.AssignProperties(model);
            Ed.WriteMessage("\nGAEB items assigned.\n");
        }

        [CommandMethod("GAEBUNASSIGN")]
        public static void Unassign()
        {
            // false skips the phase prompt, so only the chosen layers decide what is removed.
            var model = ChooseItems(false);
            if (model == null) return;
            GaebExtendedDataProperties.DeleteProperties(model);
            Ed.WriteMessage("\nGAEB items removed.\n");
        }

        [CommandMethod("GAEBREMOVEALL")]
        public static void RemoveAll()
        {
            // Properties are stripped from every entity first, then all labels are deleted;
            // neither step asks anything.
            GaebExtendedDataProperties.RemovePropertiesFromAllEntities();
            GaebLabels.DeleteLabels();
        }

        [CommandMethod("GAEBLABELS")]
        public static void Labels() => GaebLabels.CreateLabelsForAllEntities();

        [CommandMethod("GAEBDELETELABELS")]
        public static void DeleteLabels() => GaebLabels.DeleteLabels();

        [CommandMethod("GAEBSHOW")]
        public static void Show() => ShowOrHide(true);

        [CommandMethod("GAEBHIDE")]
        public static void Hide() => ShowOrHide(false);

        /// <summary>
        /// Shows only the objects with GAEB items of a phase (* for all), or hides them; a second run,
        /// or Enter at the phase, removes the overrule.
        /// </summary>
        private static void ShowOrHide(bool showGaebItems)
        {
            // While an overrule is active, phase becomes "" without a prompt, so the second run
            // always removes it. Otherwise the prompt offers the phases plus "*", and Enter also
            // yields "".
            var phase = HasGaebProperties.Instance != null ? "" : AskPhase(Phases().Append("*"), "<remove>");
            // Cancel at the phase prompt leaves the display unchanged.
            if (phase == null) return;
            if (phase.Length == 0)
                HasGaebProperties.RemoveOverrule();
            else
                HasGaebProperties.AddOverrule(showGaebItems, phase == "*" ? "" : phase);
            // Regenerates the drawing so the added or removed overrule shows on screen.
            Ed.Regen();
        }

        [CommandMethod("GAEBPHASES")]
        public static void ConstructionPhases()
        {
            // The current list appears only as text inside the angle brackets and is not a default
            // value. Enter therefore returns an empty string.
            var current = string.Join(PhaseSeparator, Phases());
            var result = Ed.GetString(new PromptStringOptions($"\nConstruction phases, separated by {PhaseSeparator} <{current}>") { AllowSpaces = true });
            if (result.Status != PromptStatus.OK) return;
            // Empty input keeps the stored list; any other input is stored exactly as typed.
            // Phases() trims and drops empty parts when reading, so " A ; ;B" reads back as A and
            // B.
            if (result.StringResult.Length > 0)
                CustomDrawingProperties.SetCustomProperty(CustomDrawingProperties.PropertyName, result.StringResult);
            Ed.WriteMessage("\nConstruction phases: " + string.Join(", ", Phases()) + "\n");
        }

        [CommandMethod("GAEBCORRIDOR")]
        public static void AssignCorridor()
        {
            var options = new PromptEntityOptions("\nSelect corridor");
            options.SetRejectMessage("\nThe object is no corridor.");
            // With true, only the Corridor class itself is accepted, not classes derived from it.
            options.AddAllowedClass(typeof(Corridor), true);
            var picked = Ed.GetEntity(options);
            if (picked.Status != PromptStatus.OK) return;
            // The name is read in a short transaction of its own. It is later compared with each
            // solid's CorridorName.
            var name = TransactionHelper.Wrap(ta => ((Corridor)ta.GetObject(picked.ObjectId, OpenMode.ForRead)).Name);
            var corridorModel = new CorridorViewModel(picked.ObjectId, name);
            // The corridor is picked before the GAEB file is named; an unreadable file ends the
            // command here.
            var model = ReadItems();
            if (model == null) return;
            var position = Ed.GetString(new PromptStringOptions("\nGAEB item (ordinal number)"));
            if (position.Status != PromptStatus.OK) return;
            // Compared with the position built by Positions, as an exact string; the first match
            // wins.
            var item = Items(model.Categories).FirstOrDefault(i => i.Position == position.StringResult);
            if (item == null) { Ed.WriteMessage("\nNo item " + position.StringResult + ".\n"); return; }

            // The nodes the dialog would check, by name; Enter checks the whole corridor.
            var nodes = Ed.GetString(new PromptStringOptions("\nCorridor nodes to assign, separated by ; <all>") { AllowSpaces = true });
            if (nodes.Status != PromptStatus.OK) return;
            // For example, "Baseline 1; Region 2" gives two trimmed names; empty parts are
            // dropped.
            var names = nodes.StringResult.Split(PhaseSeparator, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            // Every node at every depth is set. With no names, only nodes of type Corridor are
            // checked and all others are cleared. With names, every node whose name is listed is
            // checked, at whatever level it sits.
            foreach (var node in Nodes(corridorModel.AllObjects))
                node.IsChecked = names.Length == 0 ? node.PropertyType == CorridorPropertyType.Corridor : names.Contains(node.Name);

            // Each corridor solid takes the item where a node on its path (baseline, region, assembly,
            // subassembly, shape) is checked.
            GaebLabels.ImportLabelFromDwg();
            int count = 0;
            // Only solids of the picked corridor are walked; solid.Key is the object that receives
            // the properties.
            foreach (var solid in CivilHelper.GetCorridorSolids().Where(s => s.Value.CorridorName == name))
                foreach (var corridor in corridorModel.AllObjects)
                    foreach (var baseline in corridor.ChildObjects.Where(n => n.Name == solid.Value.BaselineName))
                        foreach (var region in baseline.ChildObjects.Where(n => n.Name == solid.Value.RegionName))
                            foreach (var assembly in region.ChildObjects.Where(n => n.Name == solid.Value.AssemblyName))
                                foreach (var subassembly in assembly.ChildObjects.Where(n => n.ObjectHandle.ToString() == solid.Value.SubassemblyHandle))
                                    foreach (var shape in subassembly.ChildObjects.Where(n => n.Name == solid.Value.CodeName))
                                    {
                                        // A checked node anywhere on the path is enough, so
                                        // checking one baseline assigns every solid below it.
                                        if (!new[] { corridor, baseline, region, assembly, subassembly, shape }.Any(n => n.IsChecked)) continue;
                                        GaebExtendedDataProperties.AddPropertySetDefination(solid.Key, new GaebProperties(item, corridor.Name, assembly.Name, subassembly.Name,
                                            assembly.ObjectHandle.ToString(), subassembly.ObjectHandle.ToString(), shape.Name), true);
                                        // Counts each matching path, so a solid reached through
                                        // two equally named nodes is assigned and counted twice.
                                        count++;
                                    }
            Ed.WriteMessage($"\n{count} corridor solids assigned.\n");
        }

        /// <summary>
        /// Depth-first, each node before its descendants.
        /// </summary>
        private static IEnumerable<CorridorObject> Nodes(IEnumerable<CorridorObject> nodes) => nodes.SelectMany(n => new[] { n }.Concat(Nodes(n.ChildObjects)));

        /// <summary>
        /// A category's own items come before those of its sub-categories, at any depth.
        /// </summary>
        private static IEnumerable<ItemViewModel> Items(IEnumerable<CategoryViewModel> categories) =>
            categories.SelectMany(c => c.ItemViewModels.Concat(Items(c.Categories)));

        /// <summary>
        /// A drawing without the property gives no phases; entries are trimmed and empty ones
        /// dropped.
        /// </summary>
        private static IEnumerable<string> Phases() =>
            (CustomDrawingProperties.GetCustomProperty(CustomDrawingProperties.PropertyName) ?? "")
                .Split(PhaseSeparator, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

        /// <summary>A phase of the list; Enter gives "", Cancel null.</summary>
        private static string AskPhase(IEnumerable<string> phases, string none)
        {
            // Repeats until the answer is a listed phase, Enter or a cancel.
            while (true)
            {
                var result = Ed.GetString(new PromptStringOptions("\nConstruction phase [" + string.Join("/", phases) + "] " + none) { AllowSpaces = true });
                if (result.Status != PromptStatus.OK) return null;
                // The comparison is exact, so an answer has to match a listed phase character for
                // character.
                if (result.StringResult.Length == 0 || phases.Contains(result.StringResult)) return result.StringResult;
                Ed.WriteMessage("\nNo such construction phase.");
            }
        }

        /// <summary>The items of the GAEB file the user names, each with its ordinal number; null when the file cannot be read.</summary>
        private static ImportViewModel ReadItems()
        {
            var file = Ed.GetString(new PromptStringOptions("\nGAEB file") { AllowSpaces = true });
            // An empty file name ends the command without a message, like a cancel.
            if (file.Status != PromptStatus.OK || file.StringResult.Length == 0) return null;
            // A missing file goes down the same path as one GAEB.Read cannot read.
            var gaeb = File.Exists(file.StringResult) ? GAEB.Read(new FileInfo(file.StringResult)) : null;
            if (gaeb == null)
            {
                Ed.WriteMessage("\nThe GAEB file cannot be read: " + file.StringResult + "\n");
                return null;
            }
            // The model is given the phase list as it stands at this moment.
            var model = new ImportViewModel(gaeb, Phases());
            // Numbers every item before ChooseItems or AssignCorridor refers to it by position.
            foreach (var category in model.Categories)
                foreach (var (item, position) in Positions(category, ""))
                    item.Position = position;
            return model;
        }

        /// <summary>
        /// The GAEB file and, item by item, its layer (Enter skips the item) and phase, as the import
        /// dialog sets them. Null when the file cannot be read or a prompt is cancelled.
        /// </summary>
        private static ImportViewModel ChooseItems(bool askPhase)
        {
            var model = ReadItems();
            if (model == null) return null;
            var phases = Phases().ToList();
            var db = AcApp.DocumentManager.MdiActiveDocument.Database;
            // Walks all items in the order of Items, including those of nested categories.
            foreach (var item in Items(model.Categories))
                while (true)
                {
                    var layer = Ed.GetString(new PromptStringOptions($"\nLayer for {item.Position} {item.LabelText} <skip>") { AllowSpaces = true });
                    // Cancel drops the whole model, including layers already chosen for earlier
                    // items.
                    if (layer.Status != PromptStatus.OK) return null;
                    // Enter leaves this item's Layer unset and moves on to the next item.
                    if (layer.StringResult.Length == 0) break;
                    // The layer is looked up by name in its own read-only transaction;
                    // ObjectId.Null marks an unknown name.
                    var id = TransactionHelper.Wrap(ta =>
                    {
                        var layers = (LayerTable)ta.GetObject(db.LayerTableId, OpenMode.ForRead);
                        return layers.Has(layer.StringResult) ? layers[layer.StringResult] : ObjectId.Null;
                    });
                    // An unknown layer asks again for the same item.
                    if (id.IsNull) { Ed.WriteMessage("\nNo layer " + layer.StringResult + "."); continue; }
                    item.Layer = new ObjectId<LayerTableRecord>(id);
                    // The phase prompt only appears when askPhase is set and at least one phase is
                    // stored; Enter stores "".
                    if (askPhase && phases.Count > 0)
                    {
                        var phase = AskPhase(phases, "<none>");
                        if (phase == null) return null;
                        item.SelectedPhase = phase;
                    }
                    break;
                }
            return model;
        }

        /// <summary>The items with their ordinal numbers: the categories' and the item's RNoPart joined by dots.</summary>
        private static IEnumerable<(ItemViewModel Item, string Position)> Positions(CategoryViewModel category, string prefix)
        {
            // For example, categories "01" and "02" with item "0010" give "01.02.0010". A category
            // with an empty RNoPart adds no level.
            var number = string.IsNullOrEmpty(category.RNoPart) ? prefix : prefix + category.RNoPart + ".";
            foreach (var item in category.ItemViewModels)
                yield return (item, number + item.RNoPart);
            // A category's own items are yielded before its sub-categories' items.
            foreach (var child in category.Categories)
                foreach (var p in Positions(child, number))
                    yield return p;
        }
    }
}
