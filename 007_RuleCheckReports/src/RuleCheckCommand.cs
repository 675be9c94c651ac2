/*
 * Runs a road-design rule check from the command line. Rules come from a CSV file, and the user
 * picks a rule set and one of its categories by keyword. Alignment, profile and corridor are asked
 * by name, each offering the first name found as its default. Three checkers fill separate result
 * lists, which go into a ReportContent written as HTML beside the drawing, with a summary on the
 * command line. A loop then highlights the results of one ID at a time, and it unhighlights the
 * previous ones before each new answer.
 */
using System.IO;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using AutoCAD.Extensions.DatabaseServices;
using CsvHelper;
using RuleCheck.Model;
using RuleCheck.Model.Checker;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Civil = Autodesk.Civil.DatabaseServices;

namespace RuleCheck.Reports
{
    /// <summary>
    /// The start of the rule check: rule set and category from the rules file that ships with the rule
    /// check, alignment, profile and corridor by name; the checks, the HTML report beside the drawing,
    /// and the highlighting of results by their ID until Enter.
    /// </summary>
    public class RuleCheckCommand
    {
        /// <summary>The rules file, in the Resources folder beside the rule check assembly.</summary>
        public static string RulesFile => Path.Combine(Path.GetDirectoryName(typeof(Rule).Assembly.Location), "Resources", "Rules.csv");

        [CommandMethod("RULECHECK")]
        public static void RuleCheck()
        {
            var ed = AcApp.DocumentManager.MdiActiveDocument.Editor;
            List<Rule> rules;
            // The whole rules file is read into memory before any prompt.
            using (var reader = new StreamReader(RulesFile))
            using (var csv = new CsvReader(reader))
                rules = csv.GetRecords<Rule>().ToList();

            // Choose returns null on cancel, which ends the command.
            var ruleset = Choose(ed, "Rule set", Ruleset.GetRulesets(rules).ToList(), r => r.Name);
            if (ruleset == null) return;
            var category = Choose(ed, "Category", ruleset.Categories.ToList(), c => c.Name);
            if (category == null) return;

            // The first alignment found becomes the default. With none, there is no default and
            // Enter returns "".
            var alignmentNames = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Civil.Alignment>().Select(CivilExplorer.GetAlignmentName).ToList();
            var alignmentName = AskName(ed, "Alignment", alignmentNames.FirstOrDefault());
            if (alignmentName == null) return;
            var alignment = CivilExplorer.GetAlignment(alignmentName);
            // Only the alignment is checked for existence here; the profile and corridor names go
            // to the checkers unchecked.
            if (alignment.IsNull)
            {
                ed.WriteMessage("\nNo alignment named " + alignmentName + ".\n");
                return;
            }
            // Profile defaults come from the alignment just chosen.
            var profileName = AskName(ed, "Profile", CivilExplorer.GetProfileNames(alignment).FirstOrDefault());
            if (profileName == null) return;
            var corridorName = AskName(ed, "Corridor", CivilExplorer.GetCorridorsNames().FirstOrDefault());
            if (corridorName == null) return;
            var profile = CivilExplorer.GetProfile(profileName);
            var corridor = CivilExplorer.GetCorridor(corridorName);

            var alignmentResults = new List<Test>();
            var profileResults = new List<Test>();
            var crossSectionResults = new List<Test>();
            // Each checker adds its tests for the chosen category to its own list.
            new AlignmentChecker(alignment).CheckAllRules(category, alignmentResults);
            new ProfileChecker(profile, alignment).CheckAllRules(category, profileResults);
            new CrossSectionChecker(alignment, corridor, profile).CheckAllRules(category, crossSectionResults);

            var content = new ReportContent
            {
                PathToSave = Path.ChangeExtension(CivilExplorer.GetFilePath("_report"), ".html"),
                AllAlignmentResults = alignmentResults,
                AllProfileResults = profileResults,
                AllCrosssSectionResults = crossSectionResults,
                AlignmentName = CivilExplorer.GetAlignmentName(alignment),
                ProfileName = CivilExplorer.GetProfileName(profile),
                CorridorName = CivilExplorer.GetCorrridorName(corridor),
                SelectedGuideLine = ruleset.Name,
                SelectedCategory = category.Name,
                SelectedDesignSpeed = category.DesignSpeed,
                AchseRuleSet = category.Rules.Where(r => r.IsAlignmentTest()).ToList(),
                GradientenRuleSet = category.Rules.Where(r => r.IsProfileTest()).ToList(),
                QuerschnittsRuleSet = category.Rules.Where(r => r.IsCorridorTest()).ToList(),
            };
            new RuleCheckReport().CreateReport(content);
            // Null tests are dropped before counting and highlighting.
            var all = alignmentResults.Concat(profileResults).Concat(crossSectionResults).Where(t => t != null).ToList();
            // A deviation is any test whose Heading2Colour is not "Green".
            ed.WriteMessage($"\n{all.Count} checks, {all.Count(t => t.Heading2Colour != "Green")} with deviations. Report written to {content.PathToSave}\n");

            // Highlighting starts only after the report has been written.
            Highlight(ed, all);
        }

        /// <summary>Shows the results of an ID (as "ID 3" or "3") until the next ID or Enter.</summary>
        private static void Highlight(Editor ed, List<Test> tests)
        {
            var viewports = new IntegerCollection();
            var shown = new List<HighlightData>();
            while (true)
            {
                var options = new PromptStringOptions("\nResult ID to highlight <Enter ends>") { AllowSpaces = true };
                var answer = ed.GetString(options);
                // Clears the previous highlight before the answer is looked at, so Enter or cancel
                // never leaves anything highlighted.
                foreach (var data in shown) data.PerformUnHighlight(viewports);
                shown.Clear();
                if (answer.Status != PromptStatus.OK || string.IsNullOrWhiteSpace(answer.StringResult)) return;
                var id = answer.StringResult.Trim();
                // "3" and "ID 3" match the same results; Distinct highlights shared highlight data
                // only once.
                shown.AddRange(tests.SelectMany(t => t.Results)
                    .Where(r => r.highlightData != null && (r.ID == id || r.ID == "ID " + id))
                    .Select(r => r.highlightData).Distinct());
                if (shown.Count == 0) ed.WriteMessage("\nNo result with the ID " + id + ".\n");
                foreach (var data in shown) data.PerformHighlight(viewports);
            }
        }

        private static T Choose<T>(Editor ed, string what, List<T> items, Func<T, string> name) where T : class
        {
            var options = new PromptKeywordOptions("\n" + what);
            foreach (var item in items)
                options.Keywords.Add(Keyword(name(item)), Keyword(name(item)), name(item));
            // The first item is the default, so Enter picks it.
            if (items.Count > 0) options.Keywords.Default = Keyword(name(items[0]));
            var result = ed.GetKeywords(options);
            // Maps the keyword back to its item; if two names give the same keyword, the first
            // item wins.
            return result.Status == PromptStatus.OK ? items.FirstOrDefault(i => Keyword(name(i)) == result.StringResult) : null;
        }

        /// <summary>
        /// Every character outside A-Z, a-z and 0-9 becomes "_", e.g. "RAL 2012" becomes
        /// "RAL_2012".
        /// </summary>
        private static string Keyword(string name) => Regex.Replace(name, "[^A-Za-z0-9]", "_");

        private static string AskName(Editor ed, string what, string defaultName)
        {
            // With a default, Enter returns that name; without one, Enter returns "".
            var options = new PromptStringOptions("\n" + what + " name" + (defaultName != null ? " <" + defaultName + ">" : "")) { AllowSpaces = true, DefaultValue = defaultName ?? "", UseDefaultValue = defaultName != null };
            var result = ed.GetString(options);
            return result.Status == PromptStatus.OK ? result.StringResult : null;
        }
    }
}
