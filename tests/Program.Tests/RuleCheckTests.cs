/*
 * Tests the rule check in three parts. The first covers the rule predicates and the shipped rules
 * file, and the second the full command with its HTML report and highlight. The third covers each
 * checker on the sample drawing's alignment, profile and corridor, with the expected values worked
 * out beside the asserts. NewRule builds a rule in which only the name, value, category and design
 * speed vary.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using CsvHelper;
using RuleCheck;
using RuleCheck.Model;
using RuleCheck.Model.Checker;
using RuleCheck.Reports;
using Xunit;
using Civil = Autodesk.Civil.DatabaseServices;

namespace Program.Tests
{
    public class RuleCheckTests
    {
        /// <summary>
        /// The remaining fields are fixed, so category grouping depends only on the name, here "EKL
        /// 3", and the design speed.
        /// </summary>
        private static Rule NewRule(string name, string value, string category = "Achse", string speed = "90") =>
            new Rule { Name = name, Value = value, ElementCategory = category, DesignSpeed = speed, CategoryName = "EKL 3", RuleSetName = "RAL", Description = "", Elementart = "", Unit = "" };

        private static List<Rule> ShippedRules()
        {
            // CsvHelper maps the columns of the shipped rules file onto Rule records.
            using var reader = new StreamReader(RuleCheckCommand.RulesFile);
            using var csv = new CsvReader(reader);
            return csv.GetRecords<Rule>().ToList();
        }

        /// <summary>Opens the sample in the host and returns the ids of its alignment, profile and corridor.</summary>
        private static (ObjectId<Civil.Alignment>, ObjectId<Civil.Profile>, ObjectId<Civil.Corridor>) OpenSample()
        {
            // Running only QUIT opens the sample in the host; the three objects are then looked up
            // by their names in it.
            HostRunner.Run(HostRunner.SamplePath("rulecheck.dwg"), "QUIT");
            return (CivilExplorer.GetAlignment("Achse 1"), CivilExplorer.GetProfile("Gradiente 1"), CivilExplorer.GetCorridor("Strasse 1"));
        }

        [Fact]
        public void RuleCheckReportsTheRadiusDeviationAndHighlightsIt()
        {
            // The drawing lies in a folder named like it: only the file name takes the suffix.
            var sample = HostRunner.SamplePath("rulecheck.dwg");
            // The drawing is moved into a subfolder named like it, and the report is expected
            // beside it as rulecheck_report.html.
            var drawing = Path.Combine(Path.GetDirectoryName(sample), "rulecheck", "rulecheck.dwg");
            Directory.CreateDirectory(Path.GetDirectoryName(drawing));
            File.Move(sample, drawing);
            // The answers go to the command's prompts in order, with empty strings pressing Enter.
            var (output, doc) = HostRunner.Run(drawing, "RULECHECK", "RAL_2012", "EKL_3", "", "", "", "ID 2.1", "", "QUIT");

            var report = File.ReadAllText(Path.Combine(Path.GetDirectoryName(drawing), "rulecheck_report.html"));
            Assert.Contains("Mindestradius des Kreisbogens", report);
            Assert.Contains("ID 2.1", report);
            Assert.Contains("R= 250m", report);
            // The arc of the SCS group lights up as a part of the alignment, and goes when Enter ends.
            Assert.Contains("[transient Highlight] Alignment", output);
            Assert.Contains("[transient removed] Alignment", output);
            using var ta = doc.Database.TransactionManager.StartTransaction();
            // One alignment remains after the highlight is removed, so highlighting added no
            // alignment to the database.
            Assert.Single(doc.Database.GetAllObjectIdsOfType<Civil.Alignment>());
        }

        [Fact]
        public void RulesAreTestedWhenDefinedAndSortedByEnglishOrGermanCategory()
        {
            // A rule is tested only when its value is set: "Not defined", its upper-case German
            // form, and an empty value all turn the test off.
            Assert.True(NewRule("R", "300").IsPerformTest());
            Assert.False(NewRule("R", "Not defined").IsPerformTest());
            Assert.False(NewRule("R", "NICHT DEFINIERT").IsPerformTest());
            Assert.False(NewRule("R", "").IsPerformTest());

            // The category matches English or German names whatever their case, and the three
            // kinds do not overlap.
            Assert.True(NewRule("R", "1", "alignment").IsAlignmentTest());
            Assert.True(NewRule("R", "1", "Achse").IsAlignmentTest());
            Assert.True(NewRule("R", "1", "Profile").IsProfileTest());
            Assert.True(NewRule("R", "1", "gradiente").IsProfileTest());
            Assert.True(NewRule("R", "1", "Corridor").IsCorridorTest());
            Assert.True(NewRule("R", "1", "Querschnitt").IsCorridorTest());
            Assert.False(NewRule("R", "1", "Achse").IsProfileTest());
        }

        [Fact]
        public void ShippedRulesHoldEveryRuleTheCheckersAskFor()
        {
            var rulesets = Ruleset.GetRulesets(ShippedRules()).ToList();
            var categories = rulesets.Single().Categories.ToList();
            Assert.Equal(new[] { "EKL 2", "EKL 3" }, categories.Select(c => c.Name));
            foreach (var category in categories)
            {
                // 31 = 20 + 5 + 6, so every shipped rule in a category is an alignment, profile or
                // corridor rule.
                Assert.Equal(31, category.Rules.Count());
                Assert.Equal(20, category.Rules.Count(r => r.IsAlignmentTest()));
                Assert.Equal(5, category.Rules.Count(r => r.IsProfileTest()));
                Assert.Equal(6, category.Rules.Count(r => r.IsCorridorTest()));
            }
            // categories[1] is "EKL 3", following the order asserted above.
            Assert.Equal("300", categories[1].GetRule("MinimumArcRadius").Value);
            Assert.NotNull(categories[0].GetRule("MinimumDrainTedency"));
            Assert.Null(categories[0].GetRule("Unknown"));

            // The same name at another design speed is a category of its own.
            var split = Category.GetCategories(new[] { NewRule("A", "1", speed: "80"), NewRule("A", "1", speed: "100") });
            // Rules with the same category name but design speeds 80 and 100 give two categories.
            Assert.Equal(2, split.Count());
        }

        [Fact]
        public void AlignmentCheckerFindsTheArcOfTheGroupBelowTheMinimumRadius()
        {
            var (alignment, _, _) = OpenSample();
            var checker = new AlignmentChecker(alignment);

            // The arc of radius 250 lies below the minimum of 300, so it is reported at station
            // 0+260.00 and the heading turns Black.
            var failed = checker.CheckMinimumArcRadius(NewRule("MinimumArcRadius", "300"));
            var result = Assert.Single(failed.Results);
            Assert.Equal("ID 2.1", result.ID);
            Assert.Equal("0+260.00", result.Station);
            Assert.Equal("R= 250m", result.Value);
            Assert.Equal("Black", failed.Heading2Colour);

            // A minimum equal to the radius passes: only a radius strictly below it is reported.
            var passed = checker.CheckMinimumArcRadius(NewRule("MinimumArcRadius", "250"));
            Assert.Empty(passed.Results);
            Assert.Equal("Green", passed.Heading2Colour);
        }

        [Fact]
        public void AlignmentCheckerTakesTheTurnBetweenTwoStraightsInGon()
        {
            var (alignment, _, _) = OpenSample();
            var checker = new AlignmentChecker(alignment);

            // The arc of 120 m on a radius of 500 m turns 0.24 rad, that is 15.28 gon (13.75°).
            var result = Assert.Single(checker.CheckFlachbogenDirectionalAngle(NewRule("FlachbogenDirectionalAngle", "14")).Results);
            Assert.Equal("γ= 15.28 gon", result.Value);
            Assert.Empty(checker.CheckFlachbogenDirectionalAngle(NewRule("FlachbogenDirectionalAngle", "15.3")).Results);
        }

        [Fact]
        public void ProfileCheckerFindsTheCrestBelowTheMinimumRadius()
        {
            var (alignment, profile, _) = OpenSample();
            var checker = new ProfileChecker(profile, alignment);

            // The crest at PVI 300 turns from +2 % to -1 % on a radius of 4000 m: it starts at 240.
            var failed = checker.CheckMinimumCrestRadius(NewRule("MinimumCrestRadius", "5000", "Gradiente"));
            var result = Assert.Single(failed.Results);
            Assert.Equal("HK= 4000m", result.Value);
            // The tangent length is R × Δg / 2 = 4000 × 0.03 / 2 = 60 m, so the curve starts at
            // 300 − 60 = 240.
            Assert.Equal(240, result.StationValue, 6);
            // A minimum equal to the crest radius of 4000 passes.
            Assert.Empty(checker.CheckMinimumCrestRadius(NewRule("MinimumCrestRadius", "4000", "Gradiente")).Results);
        }

        [Fact]
        public void CrossSectionCheckerTakesTheInclinationAsRootOfSquaresOfGradeAndCrossfall()
        {
            var (alignment, profile, corridor) = OpenSample();
            var checker = new CrossSectionChecker(alignment, corridor, profile);

            // Full superelevation of 7.5 % from 230 to 370 on grades of at most 2 %: p stays below 7.8 %.
            var failed = checker.CheckMaximumInclination(NewRule("MaximumInclination", "7.5", "Querschnitt"));
            // Only results whose ID starts with "ID" are deviations.
            var deviations = failed.Results.Where(r => r.ID.StartsWith("ID")).ToList();
            Assert.NotEmpty(deviations);
            Assert.All(deviations, r => Assert.InRange(r.StationValue, 230, 370));
            // The number is parsed from the fourth character of Value on, skipping its
            // three-character prefix.
            Assert.All(deviations, r => Assert.InRange(double.Parse(r.Value.Substring(3), System.Globalization.CultureInfo.InvariantCulture), 7.5, 7.8));

            var passed = checker.CheckMaximumInclination(NewRule("MaximumInclination", "9", "Querschnitt"));
            Assert.Equal("Green", passed.Heading2Colour);
            // A passing check still returns one result, which is not a deviation.
            Assert.Single(passed.Results);
        }

        [Fact]
        public void CrossSectionCheckerTakesTheRampOfAFallingCrossfallAsItsSize()
        {
            var (alignment, profile, corridor) = OpenSample();
            var checker = new CrossSectionChecker(alignment, corridor, profile);

            // The left crossfall rises by 10 % from 170 to 230 and falls back from 370 to 430: each
            // 20 m interval ramps by 10/3 × 3.5 / 20 = 0.58, whichever way it turns.
            bool LeftRamp(Result r) => r.ID.StartsWith("ID") && r.Value2.Contains("Left") && new[] { 180.0, 200, 380, 400 }.Contains(r.StationValue);
            var steep = checker.CheckMaximumRampSlope(NewRule("MaximumRampSlope", "0.5", "Querschnitt")).Results.Where(LeftRamp);
            // Per 20 m the crossfall changes by 10 % × 20 / 60 = 3.33 %; over 3.5 m of width that
            // gives 3.33 × 3.5 / 20 ≈ 0.58, above the 0.5 limit on both ramps.
            Assert.Equal(new[] { ("Δs= 0.58", 180.0), ("Δs= 0.58", 200), ("Δs= 0.58", 380), ("Δs= 0.58", 400) }, steep.Select(r => (r.Value, r.StationValue)));
            // The minimum-slope rule, whose value is given as an expression, reports none of these
            // left ramps.
            Assert.Empty(checker.CheckMinimumRampSlope(NewRule("MinimumRampSlope", "0.1*a", "Querschnitt")).Results.Where(LeftRamp));
        }
    }
}
