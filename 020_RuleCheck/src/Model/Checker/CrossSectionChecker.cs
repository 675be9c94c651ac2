/*
 * Checks the cross slopes of every baseline in a selected Civil 3D corridor against rule limits
 * and turns each breach into a Result row of a Test. CheckAllRules looks up six rules by key in a
 * Category. For each rule that is enabled while a corridor is set, it runs the matching check and
 * adds the returned Test to the caller's collection, in a fixed order. Each check opens a
 * read-only transaction and reads the corridor and each baseline's alignment, plus its profile
 * where needed. It adds one header row per baseline, then one finding row per side that breaks the
 * limit, and turns the heading green when no finding row exists. The superelevation checks read
 * the alignment's critical stations, while the inclination, ramp and drainage checks sample each
 * baseline's sorted stations through CivilExplorer.GetSlopeAtStation, with an error at one station
 * caught so the rest are still checked.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Civil;
using AutoCAD.Extensions.Civil.DatabaseServices;
using RuleCheck.Model.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace RuleCheck.Model.Checker
{
    /// <summary>
    /// Checkt die Querneigung
    /// </summary>
    public class CrossSectionChecker
    {
        /// <summary>
        /// Ausgewähltes Corridor
        /// </summary>
        public ObjectId<Autodesk.Civil.DatabaseServices.Corridor> SelectedCorridor { get; set; }
        /// <summary>
        /// Rechtes Aussenelement des Verkehrswegs
        /// </summary>
        public ObjectId<Alignment> RightOutSideAlignment { get; }
        /// <summary>
        /// Linkes Aussenelement des Verkehrswegs
        /// </summary>
        public ObjectId<Alignment> LeftOutSideAlignment { get; }
        /// <summary>
        /// Mittelachse des Verkehrswegs
        /// </summary>
        public ObjectId<Alignment> MainAlignment { get; }
        /// <summary>
        /// Geokanten des Verkehrswegs
        /// </summary>
        public ObjectId<Autodesk.Civil.DatabaseServices.Profile> Profile { get; }

        /// <summary>
        /// Parametrisierter Konstruktor für Querneigung
        /// </summary>
        /// <param name="alignment"></param>
        /// <param name="corridor"></param>
        /// <param name="profile"></param>
        public CrossSectionChecker(ObjectId<Alignment> alignment, ObjectId<Autodesk.Civil.DatabaseServices.Corridor> corridor, ObjectId<Autodesk.Civil.DatabaseServices.Profile> profile)
        {
            // set object's properties
            SelectedCorridor = corridor;
            // Only the corridor, the main alignment and the profile are set here. The check
            // methods below read only SelectedCorridor from this object and take each alignment
            // and profile from the corridor's own baselines, so these two assignments do not steer
            // which geometry gets checked.
            MainAlignment = alignment;
            Profile = profile;
        }
        /// <summary>
        /// Prüft alle Tests zur Querneigung
        /// </summary>
        /// <param name="category"></param>
        /// <param name="Results"></param>
        public void CheckAllRules(Category category, ICollection<Test> Results)
        {
            // Each rule is fetched by its key and run only when it is flagged for testing and a
            // corridor is selected. With a null corridor nothing is added for any rule, and the
            // check methods would return null in that case anyway. Tests are appended in this
            // order: minimum and maximum superelevation, maximum inclination, minimum and maximum
            // ramp slope, then CheckMinimumDrainTedency.
            Rule Rule201 = category.GetRule("MinimumSuperElevation");

            if (Rule201.IsPerformTest())
            {
                if (!SelectedCorridor.IsNull)
                {
                    Results.Add(CheckMinimumSuperElevation(Rule201));
                }
            }

            // Same guard pattern as above. The rule is looked up even when no corridor is set, but
            // its check only runs when both conditions hold.
            Rule Rule202 = category.GetRule("MaximumSuperElevation");

            if (Rule202.IsPerformTest())
            {
                if (!SelectedCorridor.IsNull)
                {
                    Results.Add(CheckMaximumSuperElevation(Rule202));
                }
            }
            // Maximum inclination combines the longitudinal grade of each baseline's profile with
            // the cross slope, so this check reads profiles as well as alignments.
            Rule Rule210 = category.GetRule("MaximumInclination");
            if (Rule210.IsPerformTest())
            {
                if (!SelectedCorridor.IsNull)
                {
                    Results.Add(CheckMaximumInclination(Rule210));
                }
            }
            // The minimum and maximum ramp checks share the same slope-change formula and differ
            // only in the comparison direction and the wording of the headings.
            Rule Rule228 = category.GetRule("MinimumRampSlope");
            if (Rule228.IsPerformTest())
            {
                if (!SelectedCorridor.IsNull)
                {
                    Results.Add(CheckMinimumRampSlope(Rule228));
                }
            }
            Rule Rule232 = category.GetRule("MaximumRampSlope");
            if (Rule232.IsPerformTest())
            {
                if (!SelectedCorridor.IsNull)
                {
                    Results.Add(CheckMaximumRampSlope(Rule232));
                }
            }
            // Last in the order; its Test is appended after all the others that were enabled.
            Rule Rule241 = category.GetRule("MinimumDrainTedency");
            if (Rule241.IsPerformTest())
            {
                if (!SelectedCorridor.IsNull)
                {
                    Results.Add(CheckMinimumDrainTedency(Rule241));
                }
            }
            Results = Results.Where(t => t != null).ToList();
        }

        /// <summary>
        /// $t=en(CheckMinimumSuperElevation)
        /// </summary>
        /// <returns></returns>
        public Test CheckMinimumSuperElevation(Rule rule)
        {
            // The Test is created before the corridor check. When SelectedCorridor is null, the
            // method returns null rather than an empty Test, and callers must be ready for that;
            // CheckAllRules guards against it beforehand.
            Test test = new Test();

            if (SelectedCorridor.IsNull)
            {
                return null;
            }
            // All database objects are opened ForRead inside this one transaction. The objects
            // returned by GetObject are only valid until the using block disposes the transaction,
            // so every value needed later is copied into the Result strings and numbers inside it.
            using (Transaction trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                try
                {
                    // The headings are filled in before any geometry is read. If a later step
                    // throws and the outer catch swallows it, the returned Test still carries its
                    // name, description and limit text. Heading2 starts as the black deviation
                    // heading and is switched only after a full scan finds nothing.
                    test.ElementCategory = ElementCategory.SubAssembly;
                    test.TestName = rule.Name;
                    test.TestDescription = "- " + rule.Description;
                    test.Heading1 = Resources.TestParameter + rule.Elementart + " q > q-min; q-min = " + rule.Value + rule.Unit;
                    test.Heading2 = Resources.DetectedDeviation;
                    test.Heading2Colour = "Black";

                    // The cast with as yields null if the id points to some other object type. The
                    // first use of Corridor.Baselines would then throw, and the outer catch takes
                    // it.
                    var Corridor = trans.GetObject((ObjectId)SelectedCorridor, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Corridor;
                    // rule.Value is parsed with the invariant culture, so a decimal point is
                    // expected: "2.5" gives 2.5. A comma or extra text makes Convert throw; the
                    // outer catch takes it before test.Results is assigned, and the Test is
                    // returned with only its headings.
                    var value = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);

                    var resultList = new List<Result>();
                    // k numbers the baselines from 1 in corridor order and only feeds the header
                    // row IDs such as "1) Baseline".
                    var k = 1;
                    foreach (Autodesk.Civil.DatabaseServices.Baseline item in Corridor.Baselines)
                    {
                        // i counts the critical stations of the current baseline from 0 and
                        // restarts for every baseline. Finding IDs such as "ID 0" therefore repeat
                        // across baselines, and the Left and Right findings at one station share
                        // the same ID.
                        var i = 0;
                        Alignment alignment = trans.GetObject(item.AlignmentId, OpenMode.ForRead) as Alignment;

                        // Header row for the baseline. Its ID starts with the number k and never
                        // with "ID", which keeps it out of the finding count at the end. It spans
                        // and highlights the alignment from its starting to its ending station.
                        var slopeRight = new Result();
                        slopeRight.WidthID = "900";
                        slopeRight.ID = k.ToString() + ") " + item.Name;
                        slopeRight.SetMinAndMaxPointForCorridor(alignment, alignment.StartingStation, alignment.EndingStation);

                        slopeRight.highlightData = new HighlightData(alignment, alignment.StartingStation, alignment.EndingStation, HighlightCategory.Alignment);
                        resultList.Add(slopeRight);
                        k++;
                        // Only the superelevation critical stations stored on the baseline's
                        // alignment are checked, not every corridor station. An alignment without
                        // superelevation data adds nothing but its header row.
                        foreach (Autodesk.Civil.DatabaseServices.SuperelevationCriticalStation critical in alignment.SuperelevationCriticalStations)
                        {
                            // Both slopes start as NaN and are overwritten only when GetSlope
                            // succeeds for that side.
                            double slopeValue = double.NaN;
                            double slopeValue1 = double.NaN;

                            // Left and Right each sit in their own try. If GetSlope throws for one
                            // side at a critical station, that side is skipped silently and the
                            // other side is still checked.
                            try
                            {
                                // The GetSlope result is scaled by 100 and labelled as percent,
                                // and Abs drops the sign, so -0.02 and 0.02 both become 2.0. With
                                // a limit of 0, no absolute slope is below it, so no finding row
                                // is produced.
                                slopeValue = Math.Abs(critical.GetSlope(SuperelevationCrossSegmentType.Left)) * 100;
                                if (slopeValue < value)
                                {
                                    var result = new Result();

                                    // diff is the shortfall as a percentage of the limit. With a
                                    // limit of 2.5 and a slope of 2.0: 100 * (2.5 - 2.0) / 2.5 =
                                    // 20, shown as "20 %".
                                    var diff = Math.Round(100 * ((value - slopeValue) / value), 2);
                                    result.ID = "ID " + i;
                                    // Station holds the text formed by casting the raw station to
                                    // the extension library's Station type and calling ToString;
                                    // StationValue keeps the raw double for sorting or navigation.
                                    result.Station = ((AutoCAD.Extensions.Civil.DatabaseServices.Station)critical.Station).ToString();
                                    result.StationValue = critical.Station;
                                    // Value2 records the side as the enum name, "Left" here, so a
                                    // reader of the result can tell the two rows of one station
                                    // apart.
                                    result.Value2 = SuperelevationCrossSegmentType.Left.ToString();
                                    result.Value = "q=" + Math.Round(slopeValue, 2).ToString(CultureInfo.InvariantCulture) + "%";
                                    result.Difference = Resources.Deviation + diff.ToString(CultureInfo.InvariantCulture) + " %";
                                    // A finding is a single point along the alignment. Its min and
                                    // max points are computed for the one critical station and
                                    // reused as the highlight extent, unlike the header row, which
                                    // highlights the whole alignment.
                                    result.SetMinAndMaxPointForCorridor(alignment, critical.Station);
                                    result.highlightData = new HighlightData(result.MinPoint, result.MaxPoint, HighlightCategory.Station);

                                    result.GraphicalZoomValue = result.Value;
                                    // GraphicalZoomValue holds the measured value and
                                    // GraphicalZoomValue1 the required condition. The rule's Value
                                    // and Unit strings are concatenated as given, without
                                    // reformatting.
                                    result.GraphicalZoomValue1 = "q > " + rule.Value + rule.Unit;
                                    resultList.Add(result);
                                }
                            }
                            catch { }
                            // Mirror of the Left block for the right cross segment, with the same
                            // threshold, percent scaling and difference formula.
                            try
                            {
                                // Abs makes the check symmetric, so a right side falling at -2.0
                                // percent is judged the same as one rising at 2.0 percent.
                                slopeValue1 = Math.Abs(critical.GetSlope(SuperelevationCrossSegmentType.Right)) * 100;
                                if (slopeValue1 < value)
                                {
                                    var result = new Result();
                                    var diff = Math.Round(100 * ((value - slopeValue1) / value), 2);
                                    result.ID = "ID " + i;
                                    result.Station = ((AutoCAD.Extensions.Civil.DatabaseServices.Station)critical.Station).ToString();
                                    result.StationValue = critical.Station;
                                    result.Value2 = SuperelevationCrossSegmentType.Right.ToString();
                                    result.Value = "q=" + Math.Round(slopeValue1, 2).ToString(CultureInfo.InvariantCulture) + "%";
                                    result.Difference = Resources.Deviation + diff.ToString(CultureInfo.InvariantCulture) + " %";
                                    result.SetMinAndMaxPointForCorridor(alignment, critical.Station);
                                    result.highlightData = new HighlightData(result.MinPoint, result.MaxPoint, HighlightCategory.Station);
                                    result.GraphicalZoomValue = result.Value;
                                    result.GraphicalZoomValue1 = "q > " + rule.Value + rule.Unit;

                                    resultList.Add(result);
                                }
                            }
                            catch { }
                            // i is advanced once per critical station, after both sides, so it
                            // indexes stations rather than findings.
                            i++;
                        }
                    }

                    // Only rows whose ID starts with "ID" are findings. Header rows begin with a
                    // number, so a corridor whose baselines produce only header rows counts as
                    // free of deviations.
                    if (resultList.Where(r => r.ID.StartsWith("ID")).ToList().Count() == 0)
                    {
                        test.Heading2 = Resources.NoDeviation;
                        test.Heading2Colour = "Green";
                    }
                    // The list is assigned inside the try. It includes every header row even when
                    // there are no findings.
                    test.Results = resultList;
                }
                catch { }

                // Commit ends the read-only transaction normally; nothing was opened for write.
                trans.Commit();
            }

            return test;
        }


        /// <summary>
        /// $t=en(CheckMaximumSuperElevation)
        /// </summary>
        /// <returns></returns>
        public Test CheckMaximumSuperElevation(Rule rule)
        {
            // Same structure as CheckMinimumSuperElevation, with the comparison reversed: a
            // finding is a critical station whose absolute cross slope exceeds the limit.
            Test test = new Test();

            if (SelectedCorridor.IsNull)
            {
                return null;
            }
            using (Transaction trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                try
                {
                    test.ElementCategory = ElementCategory.SubAssembly;
                    test.TestName = rule.Name;
                    test.TestDescription = "- " + rule.Description;
                    // The heading states the condition q < q-max followed by the raw rule value
                    // and unit.
                    test.Heading1 = Resources.TestParameter + rule.Elementart + " q < q-max; q-max = " + rule.Value + rule.Unit;
                    test.Heading2 = Resources.DetectedDeviation;
                    test.Heading2Colour = "Black";

                    var Corridor = trans.GetObject((ObjectId)SelectedCorridor, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Corridor;
                    // Parsed the same way as in the minimum check. A value that cannot be parsed
                    // ends the scan in the outer catch before test.Results is set.
                    var value = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);

                    var resultList = new List<Result>();
                    var k = 1;
                    foreach (Autodesk.Civil.DatabaseServices.Baseline item in Corridor.Baselines)
                    {
                        var i = 0;
                        Alignment alignment = trans.GetObject(item.AlignmentId, OpenMode.ForRead) as Alignment;

                        var slopeRight = new Result();
                        // The header row here gets WidthID "600", whereas the minimum
                        // superelevation header uses "900"; the values are passed through
                        // unchanged.
                        slopeRight.WidthID = "600";
                        slopeRight.ID = k.ToString() + ") " + item.Name;
                        slopeRight.SetMinAndMaxPointForCorridor(alignment, alignment.StartingStation, alignment.EndingStation);

                        slopeRight.highlightData = new HighlightData(alignment, alignment.StartingStation, alignment.EndingStation, HighlightCategory.Alignment);
                        resultList.Add(slopeRight);
                        k++;
                        // As in the minimum check, only the alignment's superelevation critical
                        // stations are visited.
                        foreach (Autodesk.Civil.DatabaseServices.SuperelevationCriticalStation critical in alignment.SuperelevationCriticalStations)
                        {
                            double slopeValue = double.NaN;
                            double slopeValue1 = double.NaN;

                            try
                            {
                                // The left slope is again taken as an absolute percentage, so the
                                // maximum applies to both falling and rising cross slopes.
                                slopeValue = Math.Abs(critical.GetSlope(SuperelevationCrossSegmentType.Left)) * 100;
                                if (slopeValue > value)
                                {
                                    var result = new Result();

                                    // diff is the excess as a percentage of the limit. With a
                                    // limit of 7 and a slope of 8: 100 * (8 - 7) / 7 = 14.2857…,
                                    // rounded to 14.29.
                                    var diff = Math.Round(100 * ((slopeValue - value) / value), 2);
                                    result.ID = "ID " + i;
                                    result.Station = ((AutoCAD.Extensions.Civil.DatabaseServices.Station)critical.Station).ToString();
                                    result.StationValue = critical.Station;
                                    result.Value2 = SuperelevationCrossSegmentType.Left.ToString();
                                    result.Value = "q=" + Math.Round(slopeValue, 2).ToString(CultureInfo.InvariantCulture) + "%";
                                    result.Difference = Resources.Deviation + diff.ToString(CultureInfo.InvariantCulture) + " %";
                                    result.SetMinAndMaxPointForCorridor(alignment, critical.Station);
                                    result.highlightData = new HighlightData(result.MinPoint, result.MaxPoint, HighlightCategory.Station);

                                    result.GraphicalZoomValue = result.Value;
                                    // The condition text switches to "q <" to match the maximum
                                    // rule.
                                    result.GraphicalZoomValue1 = "q < " + rule.Value + rule.Unit;
                                    resultList.Add(result);
                                }
                            }
                            catch { }
                            try
                            {
                                // The right side is checked in its own try, so a failure on the
                                // left does not skip it.
                                slopeValue1 = Math.Abs(critical.GetSlope(SuperelevationCrossSegmentType.Right)) * 100;
                                if (slopeValue1 > value)
                                {
                                    var result = new Result();
                                    var diff = Math.Round(100 * ((slopeValue1 - value) / value), 2);
                                    result.ID = "ID " + i;
                                    result.Station = ((AutoCAD.Extensions.Civil.DatabaseServices.Station)critical.Station).ToString();
                                    result.StationValue = critical.Station;
                                    result.Value2 = SuperelevationCrossSegmentType.Right.ToString();
                                    result.Value = "q=" + Math.Round(slopeValue1, 2).ToString(CultureInfo.InvariantCulture) + "%";
                                    result.Difference = Resources.Deviation + diff.ToString(CultureInfo.InvariantCulture) + " %";
                                    result.SetMinAndMaxPointForCorridor(alignment, critical.Station);
                                    result.highlightData = new HighlightData(result.MinPoint, result.MaxPoint, HighlightCategory.Station);
                                    result.GraphicalZoomValue = result.Value;
                                    result.GraphicalZoomValue1 = "q < " + rule.Value + rule.Unit;

                                    resultList.Add(result);
                                }
                            }
                            catch { }
                            // One increment per critical station keeps the Left and Right findings
                            // of a station under the same ID.
                            i++;
                        }
                    }

                    // Finding rows are recognised by the "ID" prefix. The green no-deviation
                    // heading appears only when every baseline passed.
                    if (resultList.Where(r => r.ID.StartsWith("ID")).ToList().Count() == 0)
                    {
                        test.Heading2 = Resources.NoDeviation;
                        test.Heading2Colour = "Green";
                    }
                    test.Results = resultList;
                }
                catch { }

                // The transaction is committed after the result list has been filled.
                trans.Commit();
            }

            return test;
        }

        /// <summary>
        /// $t=en(CheckMaximumInclination)
        /// </summary>
        /// <returns></returns>
        public Test CheckMaximumInclination(Rule rule)
        {
            // resultList is created outside the transaction here. Rows gathered before an
            // exception in the outer try are kept and assigned to the Test after the using block.
            Test test = new Test();
            List<Result> resultList = new List<Result>();
            if (SelectedCorridor.IsNull)
            {
                return null;
            }

            using (Transaction trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                try
                {
                    test.ElementCategory = ElementCategory.SubAssembly;
                    test.TestName = rule.Name;
                    test.TestDescription = "- " + rule.Description;
                    // The heading names the combined slope p with its maximum p-max; the limit
                    // text is the raw rule value and unit.
                    test.Heading1 = Resources.TestParameter + rule.Elementart + " p < p-max; p-max = " + rule.Value + rule.Unit;
                    test.Heading2 = Resources.DetectedDeviation;
                    test.Heading2Colour = "Black";

                    // The limit is parsed before the corridor is opened. A bad value throws
                    // straight into the outer catch, and the Test then holds only its headings and
                    // an empty list.
                    var value = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);
                    var corridor = trans.GetObject((ObjectId)SelectedCorridor, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Corridor;
                    var k = 1;
                    // Every baseline is checked with its own alignment and its own profile, read
                    // from the baseline's ids.
                    foreach (Autodesk.Civil.DatabaseServices.Baseline item in corridor.Baselines)
                    {
                        var i = 0;
                        Alignment alignment = trans.GetObject(item.AlignmentId, OpenMode.ForRead) as Alignment;
                        // The profile gives the longitudinal grade at each station. If the
                        // baseline has no readable profile, the GradeAt call below throws and is
                        // caught per station, so that baseline yields only its header row.
                        var profile = trans.GetObject(item.ProfileId, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Profile;

                        var slopeRight = new Result();
                        slopeRight.WidthID = "600";
                        slopeRight.ID = k.ToString() + ") " + item.Name;
                        slopeRight.SetMinAndMaxPointForCorridor(alignment, alignment.StartingStation, alignment.EndingStation);

                        slopeRight.highlightData = new HighlightData(alignment, alignment.StartingStation, alignment.EndingStation, HighlightCategory.Alignment);
                        resultList.Add(slopeRight);
                        k++;
                        // Unlike the superelevation checks, every station the baseline's
                        // SortedStations returns is sampled, not only critical stations.
                        var stations = item.SortedStations();
                        foreach (var station in stations)
                        {
                            // One try covers both sides of a station. If the slope lookup or
                            // GradeAt throws, both sides of that station are skipped.
                            try
                            {
                                // GetSlopeAtStation supplies the left and right cross slopes at
                                // this station. They are used as returned, so they must be in the
                                // same unit as the percent grade below for p to make sense.
                                var slope = CivilExplorer.GetSlopeAtStation(item, station);
                                // GradeAt's result is scaled by 100 and rounded to two places
                                // before it enters the formula, so the rounded grade is what gets
                                // combined and reported.
                                var longitudinalSlope = Math.Round(profile.GradeAt(station) * 100, 2);
                                // p = sqrt(s² + q²). With s = 4 and q = 3, the result is 5,
                                // which is then compared with p-max.
                                var perpendicularSlopeLeft = Math.Sqrt(Math.Pow(longitudinalSlope, 2) + Math.Pow(slope.SlopeLeft, 2));
                                // Same combination for the right side, reusing the longitudinal
                                // grade, which is shared by both sides at a station.
                                var perpendicularSlopeRight = Math.Sqrt(Math.Pow(longitudinalSlope, 2) + Math.Pow(slope.SlopeRight, 2));

                                // erg is only used for its text form in the Station column.
                                AutoCAD.Extensions.Civil.DatabaseServices.Station erg = (AutoCAD.Extensions.Civil.DatabaseServices.Station)station;
                                // A side is reported only when its combined slope strictly exceeds
                                // the limit; equal values pass.
                                if (perpendicularSlopeLeft > value)
                                {
                                    var result = new Result();

                                    // diff is the excess over p-max in percent. With p-max 6 and p
                                    // 6.5: 100 * 0.5 / 6 = 8.333…, rounded to 8.33.
                                    var diff = Math.Round(100 * ((perpendicularSlopeLeft - value) / value), 2);
                                    result.ID = "ID " + i;
                                    result.Station = erg.ToString();
                                    result.StationValue = station;
                                    result.Value2 = SuperelevationCrossSegmentType.Left.ToString();
                                    // Value shows p with two decimals and no percent sign. Value3
                                    // and Value4 show the two components it was built from, so the
                                    // reader can see whether the grade or the cross slope drives
                                    // it.
                                    result.Value = "p= " + Math.Round(perpendicularSlopeLeft, 2).ToString(CultureInfo.InvariantCulture);
                                    result.Value3 = "s= " + Math.Round(longitudinalSlope, 2).ToString(CultureInfo.InvariantCulture);
                                    result.Value4 = "q= " + Math.Round(slope.SlopeLeft, 2).ToString(CultureInfo.InvariantCulture);
                                    result.Difference = Resources.Deviation + diff.ToString(CultureInfo.InvariantCulture) + " %";
                                    // The finding is pinned to this single station, and its min
                                    // and max points form the highlight box.
                                    result.SetMinAndMaxPointForCorridor(alignment, station);
                                    result.highlightData = new HighlightData(result.MinPoint, result.MaxPoint, HighlightCategory.Station);
                                    result.GraphicalZoomValue = result.Value;
                                    result.GraphicalZoomValue1 = "p < " + rule.Value + rule.Unit;

                                    resultList.Add(result);
                                }
                                // Right side, evaluated independently. A station can yield zero,
                                // one or two findings, and both carry the same ID.
                                if (perpendicularSlopeRight > value)
                                {
                                    var result = new Result();

                                    var diff = Math.Round(100 * ((perpendicularSlopeRight - value) / value), 2);
                                    result.ID = "ID " + i;
                                    result.Station = erg.ToString();
                                    result.StationValue = station;
                                    result.Value2 = SuperelevationCrossSegmentType.Right.ToString();
                                    result.Value = "p= " + Math.Round(perpendicularSlopeRight, 2).ToString(CultureInfo.InvariantCulture);
                                    result.Value3 = "s= " + Math.Round(longitudinalSlope, 2).ToString(CultureInfo.InvariantCulture);
                                    result.Value4 = "q= " + Math.Round(slope.SlopeRight, 2).ToString(CultureInfo.InvariantCulture);
                                    result.Difference = Resources.Deviation + diff.ToString(CultureInfo.InvariantCulture) + " %";
                                    result.SetMinAndMaxPointForCorridor(alignment, station);
                                    result.highlightData = new HighlightData(result.MinPoint, result.MaxPoint, HighlightCategory.Station);
                                    result.GraphicalZoomValue = result.Value;
                                    result.GraphicalZoomValue1 = "p < " + rule.Value + rule.Unit;

                                    resultList.Add(result);
                                }
                            }
                            catch { }
                            // i counts sampled stations per baseline, starting again at 0 for the
                            // next baseline, so IDs are station indexes within one baseline.
                            i++;
                        }
                    }
                }
                catch { }

                // Committing here ends the read-only transaction before the Test is finished off
                // outside it.
                trans.Commit();
            }

            // The list is assigned after the transaction, so the Test also gets the header and
            // finding rows collected before any swallowed exception.
            test.Results = resultList;


            // Header rows do not start with "ID", so a Test holding only header rows is marked as
            // having no deviation.
            if (resultList.Where(r => r.ID.StartsWith("ID")).ToList().Count() == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }
            return test;
        }

        /// <summary>
        /// $t=en(CheckMinimumRampSlope)
        /// </summary>
        /// <returns></returns>
        public Test CheckMinimumRampSlope(Rule rule)
        {
            // Results are collected into a list that outlives the transaction, as in
            // CheckMaximumInclination.
            Test test = new Test();
            List<Result> resultList = new List<Result>();
            if (SelectedCorridor.IsNull)
            {
                return null;
            }

            using (Transaction trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                try
                {
                    test.ElementCategory = ElementCategory.SubAssembly;
                    test.TestName = rule.Name;
                    test.TestDescription = "- " + rule.Description;
                    // The heading states that the change in edge height per length, Δs, must
                    // exceed its minimum.
                    test.Heading1 = Resources.TestParameter + rule.Elementart + " Δs > Δs-min; Δs-min = " + rule.Value + rule.Unit;
                    test.Heading2 = Resources.DetectedDeviation;
                    test.Heading2Colour = "Black";
                    // The corridor is read before the limit is known, because the limit depends on
                    // the rule text and is worked out per baseline below.
                    var corridor = trans.GetObject((ObjectId)SelectedCorridor, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Corridor;
                    // value starts as NaN and is set inside each baseline's branch before any
                    // comparison uses it.
                    double value = Double.NaN;
                    var k = 1;
                    foreach (Autodesk.Civil.DatabaseServices.Baseline item in corridor.Baselines)
                    {
                        var profile = trans.GetObject(item.ProfileId, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Profile;
                        Alignment alignment = trans.GetObject(item.AlignmentId, OpenMode.ForRead) as Alignment;

                        var slopeRight = new Result();
                        slopeRight.WidthID = "600";
                        slopeRight.ID = k.ToString() + ") " + item.Name;
                        slopeRight.SetMinAndMaxPointForCorridor(alignment, alignment.StartingStation, alignment.EndingStation);

                        slopeRight.highlightData = new HighlightData(alignment, alignment.StartingStation, alignment.EndingStation, HighlightCategory.Alignment);
                        resultList.Add(slopeRight);
                        k++;

                        // A rule value containing the letter "a" is treated as a factor of the
                        // distance a to the pavement edge. Any other value is a fixed limit. The
                        // test is case-sensitive.
                        if (rule.Value.Contains("a"))
                        {
                            // Only the exact text "*a" is removed before parsing: "0.1*a" becomes
                            // 0.1. Text that contains "a" in another form fails to parse; the
                            // outer catch takes it and the remaining baselines are not checked.
                            value = Convert.ToDouble(rule.Value.Replace("*a", ""), System.Globalization.CultureInfo.InvariantCulture);
                            // The stations are copied into a list so that neighbours can be
                            // reached by index.
                            var stations = item.SortedStations().ToList();
                            // The loop walks consecutive pairs, so n stations give n - 1 segments.
                            // With fewer than two stations, the condition fails at once and only
                            // the header row remains for the baseline.
                            for (int i = 0; i < stations.Count - 1; i++)
                            {
                                try
                                {
                                    // The finding is labelled with the first station of the
                                    // segment it belongs to.
                                    AutoCAD.Extensions.Civil.DatabaseServices.Station erg = (AutoCAD.Extensions.Civil.DatabaseServices.Station)stations[i];
                                    double station1 = stations[i];
                                    double station2 = stations[i + 1];
                                    // Both ends of the segment are sampled. Any failure in the
                                    // slope lookup skips only this segment through the inner
                                    // catch.
                                    var slope1 = CivilExplorer.GetSlopeAtStation(item, station1);
                                    var slope2 = CivilExplorer.GetSlopeAtStation(item, station2);
                                    // Lv is the segment length in station units. Sorted stations
                                    // make it positive when they differ; two equal stations make
                                    // it 0.
                                    double length = station2 - station1;
                                    // Δs = |qe - qa| * a / Lv, using the distance at the first
                                    // station. With qa = 2.5, qe = -2.5, a = 3.5 and Lv = 50, Δs =
                                    // 0.35, the same as for a crossfall rising from -2.5 to 2.5.
                                    double longitudinalSlopeLeft = Math.Abs((slope2.SlopeLeft - slope1.SlopeLeft) * slope1.DistanceToLeft) / length;
                                    // The right side uses its own slope change and its own
                                    // distance a, both taken at the first station of the segment.
                                    double longitudinalSlopeRight = Math.Abs((slope2.SlopeRight - slope1.SlopeRight) * slope1.DistanceToRight) / length;
                                    // In this branch the limit scales with a: a factor of 0.1 and
                                    // a = 3.5 give 0.35. A side with a = 0 has both Δs and the
                                    // limit at 0 and produces no finding.
                                    var valueLeft = value * slope1.DistanceToLeft;
                                    var valueRight = value * slope1.DistanceToRight;
                                    // A finding needs Δs strictly below the scaled limit. With
                                    // limit 0.35 and a segment where Δs = 0.21, the left side is
                                    // reported.
                                    if (longitudinalSlopeLeft < valueLeft)
                                    {
                                        var result = new Result();

                                        // diff is the shortfall relative to the scaled limit. With
                                        // limit 0.35 and Δs 0.21: 100 * 0.14 / 0.35 = 40.
                                        var diff = Math.Round(100 * ((valueLeft - longitudinalSlopeLeft) / valueLeft), 2);
                                        result.ID = "ID " + i;
                                        result.Station = erg.ToString();
                                        result.StationValue = stations[i];
                                        result.Value2 = SuperelevationCrossSegmentType.Left.ToString();
                                        // Value shows Δs; Value3 to Value6 show Lv, qe, qa and a,
                                        // so each term of the formula can be checked from the row.
                                        result.Value = "Δs= " + Math.Round(longitudinalSlopeLeft, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value3 = "Lv= " + Math.Round(length, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value4 = "qe= " + Math.Round(slope2.SlopeLeft, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value5 = "qa= " + Math.Round(slope1.SlopeLeft, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value6 = "a= " + Math.Round(slope1.DistanceToLeft, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Difference = Resources.Deviation + diff.ToString(CultureInfo.InvariantCulture) + " %";
                                        // Ramp findings cover a stretch, not a point: min and max
                                        // points and the highlight run from station1 to station2.
                                        result.SetMinAndMaxPointForCorridor(alignment, station1, station2);
                                        result.highlightData = new HighlightData(alignment, station1, station2, HighlightCategory.Alignment);
                                        result.GraphicalZoomValue = result.Value;
                                        // The condition text uses the raw rule value, so in this
                                        // branch it still reads with its "*a".
                                        result.GraphicalZoomValue1 = "Δs > " + rule.Value + rule.Unit;
                                        resultList.Add(result);
                                    }
                                    // Right side with its own scaled limit. Both sides of one
                                    // segment get the same ID i.
                                    if (longitudinalSlopeRight < valueRight)
                                    {
                                        var result = new Result();

                                        var diff = Math.Round(100 * ((valueRight - longitudinalSlopeRight) / valueRight), 2);
                                        result.ID = "ID " + i;
                                        result.Station = erg.ToString();
                                        // StationValue is the first station of the segment,
                                        // matching the label in Station.
                                        result.StationValue = stations[i];
                                        result.Value2 = SuperelevationCrossSegmentType.Right.ToString();
                                        result.Value = "Δs= " + Math.Round(longitudinalSlopeRight, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value3 = "Lv= " + Math.Round(length, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value4 = "qe= " + Math.Round(slope2.SlopeRight, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value5 = "qa= " + Math.Round(slope1.SlopeRight, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value6 = "a= " + Math.Round(slope1.DistanceToRight, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Difference = Resources.Deviation + diff.ToString(CultureInfo.InvariantCulture) + " %";
                                        result.SetMinAndMaxPointForCorridor(alignment, station1, station2);
                                        result.highlightData = new HighlightData(alignment, station1, station2, HighlightCategory.Alignment);
                                        result.GraphicalZoomValue = result.Value;
                                        result.GraphicalZoomValue1 = "Δs > " + rule.Value + rule.Unit;
                                        resultList.Add(result);
                                    }
                                }
                                catch { }
                            }



                        }
                        else
                        {
                            // Without "a", the whole rule value is parsed as a fixed limit and the
                            // same number applies to both sides, whatever the distance a.
                            value = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);
                            // The segment walk is the same as in the scaled branch; only the limit
                            // differs.
                            var stations = item.SortedStations().ToList();
                            for (int i = 0; i < stations.Count - 1; i++)
                            {
                                try
                                {
                                    AutoCAD.Extensions.Civil.DatabaseServices.Station erg = (AutoCAD.Extensions.Civil.DatabaseServices.Station)stations[i];
                                    double station1 = stations[i];
                                    double station2 = stations[i + 1];
                                    var slope1 = CivilExplorer.GetSlopeAtStation(item, station1);
                                    var slope2 = CivilExplorer.GetSlopeAtStation(item, station2);
                                    double length = station2 - station1;
                                    // Δs is computed exactly as in the scaled branch, so for the
                                    // same geometry only the limit it is compared with changes.
                                    double longitudinalSlopeLeft = Math.Abs((slope2.SlopeLeft - slope1.SlopeLeft) * slope1.DistanceToLeft) / length;
                                    double longitudinalSlopeRight = Math.Abs((slope2.SlopeRight - slope1.SlopeRight) * slope1.DistanceToRight) / length;
                                    // Both sides share the unscaled limit here.
                                    var valueLeft = value;
                                    var valueRight = value;
                                    // A left-side Δs strictly below the fixed limit makes a
                                    // finding. With limit 0.5 and Δs 0.4, diff is 100 * 0.1 / 0.5
                                    // = 20.
                                    if (longitudinalSlopeLeft < valueLeft)
                                    {
                                        var result = new Result();

                                        var diff = Math.Round(100 * ((valueLeft - longitudinalSlopeLeft) / valueLeft), 2);
                                        result.ID = "ID " + i;
                                        result.Station = erg.ToString();
                                        result.StationValue = stations[i];
                                        result.Value2 = SuperelevationCrossSegmentType.Left.ToString();
                                        result.Value = "Δs= " + Math.Round(longitudinalSlopeLeft, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value3 = "Lv= " + Math.Round(length, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value4 = "qe= " + Math.Round(slope2.SlopeLeft, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value5 = "qa= " + Math.Round(slope1.SlopeLeft, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value6 = "a= " + Math.Round(slope1.DistanceToLeft, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Difference = Resources.Deviation + diff.ToString(CultureInfo.InvariantCulture) + " %";
                                        // As in the scaled branch, the highlight spans the whole
                                        // segment between the two stations.
                                        result.SetMinAndMaxPointForCorridor(alignment, station1, station2);
                                        result.highlightData = new HighlightData(alignment, station1, station2, HighlightCategory.Alignment);
                                        result.GraphicalZoomValue = result.Value;
                                        result.GraphicalZoomValue1 = "Δs > " + rule.Value + rule.Unit;
                                        resultList.Add(result);
                                    }
                                    // The right side is compared with the same fixed limit,
                                    // independently of the left.
                                    if (longitudinalSlopeRight < valueRight)
                                    {
                                        var result = new Result();

                                        var diff = Math.Round(100 * ((valueRight - longitudinalSlopeRight) / valueRight), 2);
                                        result.ID = "ID " + i;
                                        result.Station = erg.ToString();
                                        result.StationValue = stations[i];
                                        result.Value2 = SuperelevationCrossSegmentType.Right.ToString();
                                        result.Value = "Δs= " + Math.Round(longitudinalSlopeRight, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value3 = "Lv= " + Math.Round(length, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value4 = "qe= " + Math.Round(slope2.SlopeRight, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value5 = "qa= " + Math.Round(slope1.SlopeRight, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value6 = "a= " + Math.Round(slope1.DistanceToRight, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Difference = Resources.Deviation + diff.ToString(CultureInfo.InvariantCulture) + " %";
                                        result.SetMinAndMaxPointForCorridor(alignment, station1, station2);
                                        result.highlightData = new HighlightData(alignment, station1, station2, HighlightCategory.Alignment);
                                        result.GraphicalZoomValue = result.Value;
                                        result.GraphicalZoomValue1 = "Δs > " + rule.Value + rule.Unit;
                                        resultList.Add(result);
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                }
                catch { }

                // The transaction ends after every baseline has been handled or the outer catch
                // has stopped the loop.
                trans.Commit();
            }

            // The list is set whether or not an exception cut the scan short, so earlier rows are
            // not lost.
            test.Results = resultList;

            // The green heading is set only when none of the rows is a finding.
            if (resultList.Where(r => r.ID.StartsWith("ID")).ToList().Count() == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }

            return test;


        }

        /// <summary>
        /// $t=en(CheckMaximumRampSlope)
        /// </summary>
        /// <returns></returns>
        public Test CheckMaximumRampSlope(Rule rule)
        {
            // Counterpart of CheckMinimumRampSlope: the same segment-wise Δs, but a finding is a
            // change that exceeds the limit.
            Test test = new Test();
            List<Result> resultList = new List<Result>();
            if (SelectedCorridor.IsNull)
            {
                return null;
            }

            using (Transaction trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                try
                {
                    test.ElementCategory = ElementCategory.SubAssembly;
                    test.TestName = rule.Name;
                    test.TestDescription = "- " + rule.Description;
                    // The heading states Δs < Δs-max, with the raw rule value and unit.
                    test.Heading1 = Resources.TestParameter + rule.Elementart + " Δs < Δs-max; Δs-max = " + rule.Value + rule.Unit;
                    test.Heading2 = Resources.DetectedDeviation;
                    test.Heading2Colour = "Black";

                    // As in the minimum ramp check, the limit is decided per baseline from the
                    // rule text.
                    double value = Double.NaN;
                    var corridor = trans.GetObject((ObjectId)SelectedCorridor, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Corridor;
                    var k = 1;
                    foreach (Autodesk.Civil.DatabaseServices.Baseline item in corridor.Baselines)
                    {
                        var profile = trans.GetObject(item.ProfileId, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Profile;
                        var alignment = trans.GetObject(item.AlignmentId, OpenMode.ForRead) as Alignment;

                        var slopeRight = new Result();
                        slopeRight.WidthID = "600";
                        slopeRight.ID = k.ToString() + ") " + item.Name;
                        slopeRight.SetMinAndMaxPointForCorridor(alignment, alignment.StartingStation, alignment.EndingStation);

                        slopeRight.highlightData = new HighlightData(alignment, alignment.StartingStation, alignment.EndingStation, HighlightCategory.Alignment);
                        resultList.Add(slopeRight);
                        k++;
                        // The same "a" test and "*a" stripping as in the minimum check decide
                        // between a limit scaled by the edge distance and a fixed one.
                        if (rule.Value.Contains("a"))
                        {
                            value = Convert.ToDouble(rule.Value.Replace("*a", ""), System.Globalization.CultureInfo.InvariantCulture);
                            // Sorted stations are paired as neighbours, giving n - 1 segments for
                            // n stations.
                            var stations = item.SortedStations().ToList();
                            for (int i = 0; i < stations.Count - 1; i++)
                            {
                                try
                                {
                                    AutoCAD.Extensions.Civil.DatabaseServices.Station erg = (AutoCAD.Extensions.Civil.DatabaseServices.Station)stations[i];
                                    double station1 = stations[i];
                                    double station2 = stations[i + 1];
                                    var slope1 = CivilExplorer.GetSlopeAtStation(item, station1);
                                    var slope2 = CivilExplorer.GetSlopeAtStation(item, station2);
                                    double length = station2 - station1;
                                    double longitudinalSlopeLeft = Math.Abs((slope2.SlopeLeft - slope1.SlopeLeft) * slope1.DistanceToLeft) / length;
                                    double longitudinalSlopeRight = Math.Abs((slope2.SlopeRight - slope1.SlopeRight) * slope1.DistanceToRight) / length;
                                    // The limit is the parsed factor times the edge distance at
                                    // the first station. A factor of 0.1 with a = 3.5 gives a
                                    // maximum of 0.35.
                                    var valueLeft = value * slope1.DistanceToLeft;
                                    var valueRight = value * slope1.DistanceToRight;
                                    // With the existing example of qa = 2.5, qe = -2.5, a = 3.5
                                    // and Lv = 50, Δs is 0.35. Against a scaled maximum of 0.35
                                    // that is not greater, so no finding is made.
                                    if (longitudinalSlopeLeft > valueLeft)
                                    {
                                        var result = new Result();

                                        // diff is the excess over the scaled limit. With limit
                                        // 0.35 and Δs 0.42: 100 * 0.07 / 0.35 = 20.
                                        var diff = Math.Round(100 * ((longitudinalSlopeLeft - valueLeft) / valueLeft), 2);
                                        result.ID = "ID " + i;
                                        result.Station = erg.ToString();
                                        result.StationValue = stations[i];
                                        result.Value2 = SuperelevationCrossSegmentType.Left.ToString();
                                        result.Value = "Δs= " + Math.Round(longitudinalSlopeLeft, 2).ToString(CultureInfo.InvariantCulture);
                                        // The left-side row shows Lv with three decimals, while
                                        // the other rows in this file use two.
                                        result.Value3 = "Lv= " + Math.Round(length, 3).ToString(CultureInfo.InvariantCulture);
                                        result.Value4 = "qe= " + Math.Round(slope2.SlopeLeft, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value5 = "qa= " + Math.Round(slope1.SlopeLeft, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value6 = "a= " + Math.Round(slope1.DistanceToLeft, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Difference = Resources.Deviation + diff.ToString(CultureInfo.InvariantCulture) + " %";
                                        result.SetMinAndMaxPointForCorridor(alignment, station1, station2);
                                        result.highlightData = new HighlightData(alignment, station1, station2, HighlightCategory.Alignment);
                                        result.GraphicalZoomValue = result.Value;
                                        result.GraphicalZoomValue1 = "Δs < " + rule.Value + rule.Unit;
                                        resultList.Add(result);
                                    }
                                    // Right side, compared with its own limit scaled by the right
                                    // edge distance.
                                    if (longitudinalSlopeRight > valueRight)
                                    {
                                        var result = new Result();

                                        var diff = Math.Round(100 * ((longitudinalSlopeRight - valueRight) / valueRight), 2);
                                        result.ID = "ID " + i;
                                        result.Station = erg.ToString();
                                        result.StationValue = stations[i];
                                        result.Value2 = SuperelevationCrossSegmentType.Right.ToString();
                                        result.Value = "Δs= " + Math.Round(longitudinalSlopeRight, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value3 = "Lv= " + Math.Round(length, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value4 = "qe= " + Math.Round(slope2.SlopeRight, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value5 = "qa= " + Math.Round(slope1.SlopeRight, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value6 = "a= " + Math.Round(slope1.DistanceToRight, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Difference = Resources.Deviation + diff.ToString(CultureInfo.InvariantCulture) + " %";
                                        result.SetMinAndMaxPointForCorridor(alignment, station1, station2);
                                        result.highlightData = new HighlightData(alignment, station1, station2, HighlightCategory.Alignment);
                                        result.GraphicalZoomValue = result.Value;
                                        result.GraphicalZoomValue1 = "Δs < " + rule.Value + rule.Unit;
                                        resultList.Add(result);
                                    }
                                }
                                catch { }
                            }



                        }
                        else
                        {
                            // In the fixed branch, the same parsed number is the maximum for both
                            // sides, whatever their distance a.
                            value = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);
                            var stations = item.SortedStations().ToList();
                            for (int i = 0; i < stations.Count - 1; i++)
                            {
                                try
                                {
                                    AutoCAD.Extensions.Civil.DatabaseServices.Station erg = (AutoCAD.Extensions.Civil.DatabaseServices.Station)stations[i];
                                    double station1 = stations[i];
                                    double station2 = stations[i + 1];
                                    var slope1 = CivilExplorer.GetSlopeAtStation(item, station1);
                                    var slope2 = CivilExplorer.GetSlopeAtStation(item, station2);
                                    double length = station2 - station1;
                                    // Δs is the absolute edge-height change over the segment, so
                                    // rising and falling crossfall are treated alike.
                                    double longitudinalSlopeLeft = Math.Abs((slope2.SlopeLeft - slope1.SlopeLeft) * slope1.DistanceToLeft) / length;
                                    double longitudinalSlopeRight = Math.Abs((slope2.SlopeRight - slope1.SlopeRight) * slope1.DistanceToRight) / length;
                                    var valueLeft = value;
                                    var valueRight = value;
                                    // A strictly greater Δs is reported. With a fixed maximum of
                                    // 0.5 and Δs 0.6, diff is 100 * 0.1 / 0.5 = 20.
                                    if (longitudinalSlopeLeft > valueLeft)
                                    {
                                        var result = new Result();

                                        var diff = Math.Round(100 * ((longitudinalSlopeLeft - valueLeft) / valueLeft), 2);
                                        result.ID = "ID " + i;
                                        result.Station = erg.ToString();
                                        result.StationValue = stations[i];
                                        result.Value2 = SuperelevationCrossSegmentType.Left.ToString();
                                        result.Value = "Δs= " + Math.Round(longitudinalSlopeLeft, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value3 = "Lv= " + Math.Round(length, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value4 = "qe= " + Math.Round(slope2.SlopeLeft, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value5 = "qa= " + Math.Round(slope1.SlopeLeft, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value6 = "a= " + Math.Round(slope1.DistanceToLeft, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Difference = Resources.Deviation + diff.ToString(CultureInfo.InvariantCulture) + " %";
                                        result.SetMinAndMaxPointForCorridor(alignment, station1, station2);
                                        result.highlightData = new HighlightData(alignment, station1, station2, HighlightCategory.Alignment);
                                        result.GraphicalZoomValue = result.Value;
                                        result.GraphicalZoomValue1 = "Δs < " + rule.Value + rule.Unit;
                                        resultList.Add(result);
                                    }
                                    // The right side is checked independently, and both sides of
                                    // one segment share the ID i.
                                    if (longitudinalSlopeRight > valueRight)
                                    {
                                        var result = new Result();

                                        var diff = Math.Round(100 * ((longitudinalSlopeRight - valueRight) / valueRight), 2);
                                        result.ID = "ID " + i;
                                        result.Station = erg.ToString();
                                        result.StationValue = stations[i];
                                        result.Value2 = SuperelevationCrossSegmentType.Right.ToString();
                                        result.Value = "Δs= " + Math.Round(longitudinalSlopeRight, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value3 = "Lv= " + Math.Round(length, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value4 = "qe= " + Math.Round(slope2.SlopeRight, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value5 = "qa= " + Math.Round(slope1.SlopeRight, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Value6 = "a= " + Math.Round(slope1.DistanceToRight, 2).ToString(CultureInfo.InvariantCulture);
                                        result.Difference = Resources.Deviation + diff.ToString(CultureInfo.InvariantCulture) + " %";
                                        result.SetMinAndMaxPointForCorridor(alignment, station1, station2);
                                        result.highlightData = new HighlightData(alignment, station1, station2, HighlightCategory.Alignment);
                                        result.GraphicalZoomValue = result.Value;
                                        result.GraphicalZoomValue1 = "Δs < " + rule.Value + rule.Unit;
                                        resultList.Add(result);
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                }
                catch { }

                // Commit closes the read-only transaction before the result list is attached.
                trans.Commit();
            }
            test.Results = resultList;

            // If no row has the "ID" prefix, the test switches to the green no-deviation heading.
            if (resultList.Where(r => r.ID.StartsWith("ID")).ToList().Count() == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }

            return test;

        }
        /// <summary>
        /// $t=en(CheckMinimumDrainTedency)
        /// </summary>
        /// <returns></returns>
        public Test CheckMinimumDrainTedency(Rule rule)
        {
            // The drainage check uses the same segment walk as the ramp checks but keeps the sign
            // of the slope change.
            Test test = new Test();
            List<Result> resultList = new List<Result>();
            if (SelectedCorridor.IsNull)
            {
                return null;
            }

            using (Transaction trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                try
                {
                    test.ElementCategory = ElementCategory.SubAssembly;
                    test.TestName = rule.Name;
                    test.TestDescription = "- " + rule.Description;
                    // The heading states that s - Δs must exceed the rule value; there is no
                    // separate named limit in this text.
                    test.Heading1 = Resources.TestParameter + rule.Elementart + " s-Δs > " + rule.Value + rule.Unit;
                    test.Heading2 = Resources.DetectedDeviation;
                    test.Heading2Colour = "Black";

                    var corridor = trans.GetObject((ObjectId)SelectedCorridor, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Corridor;
                    double value = Double.NaN;
                    var k = 1;
                    foreach (Autodesk.Civil.DatabaseServices.Baseline item in corridor.Baselines)
                    {
                        var profile = trans.GetObject(item.ProfileId, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Profile;
                        Alignment alignment = trans.GetObject(item.AlignmentId, OpenMode.ForRead) as Alignment;

                        var slopeRight = new Result();
                        slopeRight.WidthID = "600";
                        slopeRight.ID = k.ToString() + ") " + item.Name;
                        slopeRight.SetMinAndMaxPointForCorridor(alignment, alignment.StartingStation, alignment.EndingStation);

                        slopeRight.highlightData = new HighlightData(alignment, alignment.StartingStation, alignment.EndingStation, HighlightCategory.Alignment);
                        resultList.Add(slopeRight);
                        k++;


                        // The rule value is parsed as a plain number for every baseline; a "*a"
                        // form is not handled here, and unparsable text ends the scan through the
                        // outer catch.
                        value = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);
                        var stations = item.SortedStations().ToList();
                        // Consecutive stations form the segments, and each segment is evaluated at
                        // its first station.
                        for (int i = 0; i < stations.Count - 1; i++)
                        {
                            try
                            {
                                AutoCAD.Extensions.Civil.DatabaseServices.Station erg = (AutoCAD.Extensions.Civil.DatabaseServices.Station)stations[i];
                                double station1 = stations[i];
                                double station2 = stations[i + 1];
                                var slope1 = CivilExplorer.GetSlopeAtStation(item, station1);
                                var slope2 = CivilExplorer.GetSlopeAtStation(item, station2);
                                double length = station2 - station1;
                                // Unlike the ramp checks, there is no Abs here, so Δs is negative
                                // when the cross slope falls along the segment. With qa = 2.5, qe
                                // = -2.5, a = 3.5 and Lv = 50, Δs = -0.35.
                                double longitudinalSlopeLeft = ((slope2.SlopeLeft - slope1.SlopeLeft) * slope1.DistanceToLeft) / length;
                                // The right side is computed the same way, with its own slope
                                // change and distance a.
                                double longitudinalSlopeRight = ((slope2.SlopeRight - slope1.SlopeRight) * slope1.DistanceToRight) / length;
                                var valueLeft = value;
                                var valueRight = value;
                                // s - Δs subtracts the signed change from the cross slope at the
                                // segment's first station. With the values above, 2.5 - (-0.35) =
                                // 2.85, so a falling crossfall raises the result.
                                var leftSViewResult = slope1.SlopeLeft - longitudinalSlopeLeft;
                                var rightSViewResult = slope1.SlopeRight - longitudinalSlopeRight;

                                // A side is reported when s - Δs is strictly below the value. With
                                // qa = 0.2, qe = 2.5, a = 3.5 and Lv = 50, Δs = 0.161 and s - Δs =
                                // 0.039, which is below a value of 0.5.
                                if (leftSViewResult < valueLeft)
                                {
                                    var result = new Result();

                                    // diff is the shortfall relative to the value. For s - Δs =
                                    // 0.039 against 0.5: 100 * 0.461 / 0.5 = 92.2.
                                    var diff = Math.Round(100 * ((valueLeft - leftSViewResult) / valueLeft), 2);
                                    result.ID = "ID " + i;
                                    result.Station = erg.ToString();
                                    result.StationValue = stations[i];
                                    result.Value2 = SuperelevationCrossSegmentType.Left.ToString();
                                    // Value4 holds Δs and Value3 holds s, the cross slope at the
                                    // first station, so the row shows both terms of the reported s
                                    // - Δs.
                                    result.Value4 = "Δs= " + Math.Round(longitudinalSlopeLeft, 2).ToString(CultureInfo.InvariantCulture);
                                    result.Value3 = "s= " + Math.Round(slope1.SlopeLeft, 2).ToString(CultureInfo.InvariantCulture);
                                    result.Value = "s-Δs= " + Math.Round(leftSViewResult, 2).ToString(CultureInfo.InvariantCulture);
                                    result.Difference = Resources.Deviation + diff.ToString(CultureInfo.InvariantCulture) + " %";
                                    // The finding highlights the whole segment from station1 to
                                    // station2.
                                    result.SetMinAndMaxPointForCorridor(alignment, station1, station2);
                                    result.highlightData = new HighlightData(alignment, station1, station2, HighlightCategory.Alignment);
                                    result.GraphicalZoomValue = result.Value;
                                    result.GraphicalZoomValue1 = "s-Δs > " + rule.Value + rule.Unit;
                                    resultList.Add(result);
                                }
                                // The right side is judged on its own, with the same value as the
                                // left.
                                if (rightSViewResult < valueRight)
                                {
                                    var result = new Result();

                                    var diff = Math.Round(100 * ((valueRight - rightSViewResult) / valueRight), 2);
                                    result.ID = "ID " + i;
                                    result.Station = erg.ToString();
                                    result.StationValue = stations[i];
                                    result.Value2 = SuperelevationCrossSegmentType.Right.ToString();
                                    result.Value4 = "Δs= " + Math.Round(longitudinalSlopeRight, 2).ToString(CultureInfo.InvariantCulture);
                                    result.Value3 = "s= " + Math.Round(slope1.SlopeRight, 2).ToString(CultureInfo.InvariantCulture);
                                    result.Value = "s-Δs= " + Math.Round(rightSViewResult, 2).ToString(CultureInfo.InvariantCulture);
                                    result.Difference = Resources.Deviation + diff.ToString(CultureInfo.InvariantCulture) + " %";
                                    result.SetMinAndMaxPointForCorridor(alignment, station1, station2);
                                    result.highlightData = new HighlightData(alignment, station1, station2, HighlightCategory.Alignment);
                                    result.GraphicalZoomValue = result.Value;
                                    result.GraphicalZoomValue1 = "s-Δs > " + rule.Value + rule.Unit;
                                    resultList.Add(result);
                                }
                            }
                            catch { }
                        }
                    }
                }
                catch { }

                // The transaction is committed once all baselines are processed or the outer catch
                // has ended the loop.
                trans.Commit();
            }
            // Rows collected before any swallowed exception stay in the Test.
            test.Results = resultList;

            // Only rows with the "ID" prefix count as deviations; with none, the heading turns
            // green.
            if (resultList.Where(r => r.ID.StartsWith("ID")).ToList().Count() == 0)
            {
                test.Heading2 = Resources.NoDeviation;
                test.Heading2Colour = "Green";
            }

            return test;

        }
    }
}
