/*
 * Checks one Civil 3D alignment against a set of geometry rules and turns each element that breaks
 * a rule into a Result row of a Test. The constructor loads the alignment once. It keeps its curve
 * entities sorted by start station in Entities, and it maps every sub-entity to its parent entity
 * and position so that sub-entity findings get IDs such as "12.1". CheckAllRules looks up each
 * rule by key in a Category and, for each rule marked to run, calls one Check method and appends
 * the Test it returns. Each Check method parses the rule threshold, scans one kind of entity or
 * sub-entity, and computes a percentage deviation or the compared values for each finding. It
 * locates each finding by points, station and highlight range, then orders the rows by station.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data.SqlTypes;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.DatabaseServices;

using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;

using RuleCheck.Model.Properties;
using RuleCheck.Model;
namespace RuleCheck.Model.Checker
{
    /// <summary>
    /// Holds the state that every check reads: the alignment, the station-sorted curve list and the
    /// sub-entity lookup. All three are set once in the constructor, and the Check methods only
    /// read them afterwards, so the checks can run in any order and more than once.
    /// </summary>
    public class AlignmentChecker
    {
        /// <summary>
        /// Null when CivilExplorer.GetAlignment finds nothing. Every Check method then returns null
        /// at its guard, and CheckAllRules skips every rule, so an empty run adds no Test at all.
        /// </summary>
        public Alignment _Alignment { get; }
        public AlignmentChecker(ObjectId<Alignment> alignmentToCheck)
        {
            _Alignment = CivilExplorer.GetAlignment(alignmentToCheck);
            // Set before the alignment test so that Entities is an empty list, never null, even
            // when no alignment was loaded.
            Entities = new List<AlignmentCurve>();

            if (_Alignment != null)
            {                
                // Numbers the sub-entities of each parent from 0 through the Select index, so the
                // second sub-entity of the entity with id 12 maps to (that entity, 1). The
                // sub-entity object itself is the key, so later lookups find an entry only for an
                // object that compares equal to one stored here.
                EntityDictionary = _Alignment.Entities.SelectMany(
                    entity => entity.GetSubEntities().Select((subEntity, i) => (subEntity, (entity, i)))).ToDictionary();
                   

                // Keeps only AlignmentCurve instances, ordered by StartStation. The checks below
                // filter this list by EntityType and cast each match to its concrete class, and
                // the pairwise checks rely on this order to treat index i + 1 as the next element
                // along the alignment.
                Entities = _Alignment.Entities.OfType<AlignmentCurve>().OrderBy(entity => entity.StartStation).ToList();
            }
        }
        /// <summary>
        /// Maps a sub-entity to its parent entity and zero-based position within that parent. It
        /// stays null when no alignment was loaded, and it is read only after the null guard in
        /// each Check method.
        /// </summary>
        private readonly Dictionary<AlignmentSubEntity, (AlignmentEntity, int)> EntityDictionary;
        /// <summary>
        /// Curve entities of the alignment in ascending start station; empty when no alignment was
        /// loaded.
        /// </summary>
        public List<AlignmentCurve> Entities { get; }


        /// <summary>
        /// Appends one Test for each rule that is switched on, in the fixed order below, and adds
        /// nothing for rules that are switched off. An exception from a Check method, such as a
        /// FormatException from a rule value that does not parse, is not caught here. It ends the
        /// run with the Tests of the earlier rules already in Results.
        /// </summary>
        public void CheckAllRules(Category category, ICollection<Test> Results)
        {

            // Each rule is fetched by its exact key string, so the spelling of a key here is the
            // only link between a rule entry in the Category and the check that runs it.
            var rule1 = category.GetRule("MinimumAlignmentLineLength");
            if (rule1.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckMinimumAlignmentLineLength(rule1));
            }

            var rule2 = category.GetRule("MaximumAlignmentLineLength");
            if (rule2.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckMaximumAlignmentLineLength(rule2));
            }


            var rule3 = category.GetRule("MinimumArcRadius");
            if (rule3.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckMinimumArcRadius(rule3));
            }

            var rule4 = category.GetRule("MaximumArcRadius");
            if (rule4.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckMaximumArcRadius(rule4));
            }

            var rule5 = category.GetRule("MinimumArcLength");
            if (rule5.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckMinimumArcLength(rule5));

            }

            // This rule runs the arc radius test that keeps only arcs whose preceding entity is
            // not some other kind of curve; see CheckMinimumArcRaiusAfterLine.
            var rule6 = category.GetRule("MinimumArcRadiusAfterLine");
            if (rule6.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckMinimumArcRaiusAfterLine(rule6));
            }

            var rule7 = category.GetRule("MinimumClothoidParameter");
            if (rule7.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckMinimumClothoidParameter(rule7));
            }

            var rule8 = category.GetRule("MaximumClothoidParameter");
            if (rule8.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckMaximumClothoidParameter(rule8));
            }

            // The rules from here on test composite entities, whose parts are reached through
            // typed properties such as SpiralIn, Arc1 or Tangent rather than through sub-entity
            // lookup.
            var rule9 = category.GetRule("MinimumLengthBetweenCurves");
            if (rule9.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckMinimumLengthBetweenCurves(rule9));
            }

            var rule10 = category.GetRule("CompositeCurveRatio");
            if (rule10.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckCompositeCurveRatio(rule10));
            }

            var rule11 = category.GetRule("TurningLineEquality");
            if (rule11.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckTurningLineEquality(rule11));
            }

            var rule12 = category.GetRule("TurningLineRatio");
            if (rule12.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckTurningLineRatio(rule12));
            }

            var rule13 = category.GetRule("CheckSCSCSAngle");
            if (rule13.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckSCSCSAngle(rule13));
            }

            var rule14 = category.GetRule("CheckSCSCSRatio");
            if (rule14.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckSCSCSRatio(rule14));
            }

            // The Flachbogen and Scheitelklothoide rules look at the straights directly before and
            // after an arc or a spiral-tangent-spiral entity to get the direction change and the
            // zoom range.
            var rule15 = category.GetRule("FlachbogenDirectionalAngle");
            if (rule15.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckFlachbogenDirectionalAngle(rule15));
            }

            var rule16 = category.GetRule("FlachbogenLenth");
            if (rule16.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckFlachbogenLength(rule16));
            }

            var rule17 = category.GetRule("ScheitelklothoideDirectionalAngle");
            if (rule17.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckScheitelklothoidDeirectionalAngle(rule17));
            }

            var rule18 = category.GetRule("ScheitelklothoideLength");
            if (rule18.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckScheitelklothoideLength(rule18));
            }

            var rule19 = category.GetRule("ScheitelklothoideEquality");
            if (rule19.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckScheitelklothoideEquality(rule19));
            }

            var rule20 = category.GetRule("EiklothoideDirectionalAngle");
            if (rule20.IsPerformTest() && _Alignment != null)
            {
                Results.Add(CheckEiklothoideDirectionalAngle(rule20));
            }

            Results = Results.Where(t => t != null).ToList();
        }


        /// <summary>
        /// Flags straight parts shorter than the rule value. It tests whole line entities from
        /// Entities first, then line sub-entities of any alignment entity, and returns both kinds
        /// in one list sorted by start station.
        /// </summary>
        public Test CheckMinimumAlignmentLineLength(Rule rule)
        {
            Test t = new Test();

            if (_Alignment == null)
            {
                return null;
            }

            // The Where query is lazy and runs only when the second loop enumerates it, after all
            // line entities have been checked.
            var subEntities = _Alignment.GetSubEntities();
            subEntities = subEntities.Where(se => se.SubEntityType == AlignmentSubEntityType.Line);

            t.ElementCategory = ElementCategory.Alignment;
            t.TestName = rule.Name;
            t.TestDescription = "- " + rule.Description;
            // The heading appends the value and unit with no space between them, so a value "50"
            // and a unit "m" read "Lmin = 50m".
            t.Heading1 = RuleCheck.Model.Properties.Resources.TestParameter + rule.Elementart + " L > Lmin; Lmin = " + rule.Value + rule.Unit;
            t.Heading2 = Resources.DetectedDeviation;
            t.Heading2Colour = "Black";

            // InvariantCulture makes "12.5" parse as 12.5 on any machine. A comma counts as a
            // thousands separator, so "12,5" becomes 125, a null value gives 0, and text that is
            // not a number throws FormatException out of this method.
            double compareValue = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);
            List<Result> results = new List<Result>();

            // Entities holds whole alignment entities; only those whose EntityType is Line are
            // measured in this loop.
            foreach (AlignmentCurve curve in Entities)
            {
                if (curve.EntityType == AlignmentEntityType.Line)
                {
                    // Strict comparison: a line exactly as long as the minimum passes.
                    if (curve.Length < compareValue)
                    {
                        Result r = new Result();
                        // Shortfall as a percentage of the minimum, rounded to two decimals. Lmin
                        // 50 and L 40 give 100 * 10 / 50 = 20, shown as "20 %".
                        double deviationValue = Math.Round(100 * ((compareValue - curve.Length) / compareValue), 2);
                        // Whole entities are identified by their entity id alone; sub-entity rows
                        // below add a dot and a position.
                        r.ID = "ID " + curve.EntityId.ToString();
                        // Location data is filled inside a try so that an element that cannot be
                        // located still yields a row. The catch marks it with "NaN" and double.NaN
                        // and leaves highlightData unset, while any points already set by
                        // SetMinAndMaxPointForAlignment stay.
                        try
                        {
                            r.SetMinAndMaxPointForAlignment(curve.StartPoint, curve.EndPoint);

                            // The explicit Station conversion of the raw station number gives the
                            // display text, and StationValue keeps the plain number that the final
                            // sort uses.
                            var station = (Station)curve.StartStation;
                            r.Station = station.ToString();
                            r.StationValue = curve.StartStation;

                            // The highlight spans the element from its start station to its end
                            // station on the same alignment.
                            r.highlightData = new HighlightData(_Alignment, curve.StartStation, curve.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = double.NaN;
                        }
                        r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                        // The measured length is rounded to two decimals for display only; the
                        // comparison above used the unrounded value, so 49.996 against 50 is
                        // flagged yet shows "L= 50m".
                        r.Value = "L= " + Math.Round(curve.Length, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + "m";
                        // The two zoom labels pair the measured value with the rule text for the
                        // graphic view.
                        r.GraphicalZoomValue = r.Value;
                        r.GraphicalZoomValue1 = "L > " + rule.Value + rule.Unit;

                        results.Add(r);
                    }

                }
            }
            // The foreach casts each sub-entity to AlignmentSubEntityLine. The Where filter above
            // keeps only line sub-entities, so each item reaching the cast is of the line kind.
            foreach (AlignmentSubEntityLine subEntity in subEntities)
            {
                if (subEntity.Length < compareValue)
                {
                    Result r = new Result();
                    double deviationValue = Math.Round(100 * ((compareValue - subEntity.Length) / compareValue), 2);
                    // The dictionary indexer throws KeyNotFoundException for a sub-entity that is
                    // not a key in EntityDictionary. That lookup sits outside the try and would
                    // leave this method.
                    var details = EntityDictionary[subEntity];
                    // Combines the parent entity id with the zero-based position, so the second
                    // sub-entity of entity 12 gives "ID 12.1".
                    string id = details.Item1.EntityId.ToString() + "." + details.Item2.ToString();
                    r.ID = "ID " + id;
                    try
                    {
                        r.SetMinAndMaxPointForAlignment(subEntity.StartPoint, subEntity.EndPoint);

                        var station = (Station)subEntity.StartStation;
                        r.Station = station.ToString();
                        r.StationValue = subEntity.StartStation;

                        r.highlightData = new HighlightData(_Alignment, subEntity.StartStation, subEntity.EndStation, HighlightCategory.Alignment);
                    }
                    catch
                    {
                        r.Station = "NaN";
                        r.StationValue = double.NaN;
                    }
                    r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                    r.Value = "L= " + Math.Round(subEntity.Length, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + "m";
                    r.GraphicalZoomValue = r.Value;
                    r.GraphicalZoomValue1 = "L > " + rule.Value + rule.Unit;
                    results.Add(r);
                }
            }

            // Heading2 starts as DetectedDeviation in black and switches to NoDeviation in green
            // only when no row was produced.
            if (results.Count == 0)
            {
                t.Heading2 = Resources.NoDeviation;
                t.Heading2Colour = "Green";
            }

            // OrderBy is deferred and stable. The list is sorted each time Results is enumerated,
            // and rows with equal stations keep their order, with entity rows before sub-entity
            // rows. NaN stations from failed lookups compare below all numbers and sort first.
            t.Results = results.OrderBy(r => r.StationValue);
            return t;
        }

        /// <summary>
        /// The maximum counterpart of the line length check. It flags lines longer than the rule
        /// value, again as line entities first and then as line sub-entities, and sorts all rows by
        /// station.
        /// </summary>
        public Test CheckMaximumAlignmentLineLength(Rule rule)
        {
            Test t = new Test();

            if (_Alignment == null)
            {
                return null;
            }

            // Same lazy line sub-entity query as in the minimum check, enumerated by the second
            // loop.
            var subEntities = _Alignment.GetSubEntities();
            subEntities = subEntities.Where(se => se.SubEntityType == AlignmentSubEntityType.Line);

            t.ElementCategory = ElementCategory.Alignment;
            t.TestName = rule.Name;
            t.TestDescription = "- " + rule.Description;
            t.Heading1 = RuleCheck.Model.Properties.Resources.TestParameter + rule.Elementart + "  L < Lmax; Lmax = " + rule.Value + rule.Unit;
            t.Heading2 = Resources.DetectedDeviation;
            t.Heading2Colour = "Black";

            // Parsed with the same invariant rules: a point is the decimal mark and a comma a
            // thousands separator.
            double compareValue = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);
            List<Result> results = new List<Result>();

            foreach (AlignmentCurve curve in Entities)
            {
                if (curve.EntityType == AlignmentEntityType.Line)
                {
                    // Strict comparison: a line exactly at Lmax passes.
                    if (curve.Length > compareValue)
                    {
                        Result r = new Result();
                        // Excess as a percentage of the maximum. Lmax 500 and L 560 give 100 * 60
                        // / 500 = 12, shown as "12 %".
                        double deviationValue = Math.Round(100 * ((curve.Length - compareValue) / compareValue), 2);
                        r.ID = "ID " + curve.EntityId.ToString();
                        try
                        {
                            r.SetMinAndMaxPointForAlignment(curve.StartPoint, curve.EndPoint);

                            var station = (Station)curve.StartStation;
                            r.Station = station.ToString();
                            r.StationValue = curve.StartStation;

                            r.highlightData = new HighlightData(_Alignment, curve.StartStation, curve.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = double.NaN;
                        }
                        r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                        r.Value = "L= " + Math.Round(curve.Length, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + "m";
                        r.GraphicalZoomValue = r.Value;
                        // The zoom label shows the limit as the upper bound the element should
                        // stay under.
                        r.GraphicalZoomValue1 = "L < " + rule.Value + rule.Unit;
                        results.Add(r);
                    }

                }
            }
            // Cast per item to AlignmentSubEntityLine, which matches because of the line filter
            // above.
            foreach (AlignmentSubEntityLine subEntity in subEntities)
            {
                if (subEntity.Length > compareValue)
                {
                    Result r = new Result();
                    double deviationValue = Math.Round(100 * ((subEntity.Length - compareValue) / compareValue), 2);
                    // Same lookup as in the minimum check: the parent entity and position give an
                    // ID such as "12.1", and a missing key throws outside the try.
                    var details = EntityDictionary[subEntity];
                    string id = details.Item1.EntityId.ToString() + "." + details.Item2.ToString();
                    r.ID = "ID " + id;
                    try
                    {
                        r.SetMinAndMaxPointForAlignment(subEntity.StartPoint, subEntity.EndPoint);


                        var station = (Station)subEntity.StartStation;
                        r.Station = station.ToString();
                        r.StationValue = subEntity.StartStation;
                        r.highlightData = new HighlightData(_Alignment, subEntity.StartStation, subEntity.EndStation, HighlightCategory.Alignment);
                    }
                    catch
                    {
                        r.Station = "NaN";
                        r.StationValue = double.NaN;
                    }
                    r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                    r.Value = "L= " + Math.Round(subEntity.Length, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + "m";
                    r.GraphicalZoomValue = r.Value;
                    r.GraphicalZoomValue1 = "L < " + rule.Value + rule.Unit;
                    results.Add(r);
                }
            }

            if (results.Count == 0)
            {
                t.Heading2 = Resources.NoDeviation;
                t.Heading2Colour = "Green";
            }

            // Rows are sorted lazily by station, with NaN stations first.
            t.Results = results.OrderBy(r => r.StationValue);
            return t;
        }

        /// <summary>
        /// Flags arcs with a radius below the rule value. It scans whole arc entities first, then
        /// arc sub-entities inside composite entities, and merges both into one station-sorted
        /// list.
        /// </summary>
        public Test CheckMinimumArcRadius(Rule rule)
        {
            Test t = new Test();

            if (_Alignment == null)
            {
                return null;
            }

            var subEntities = _Alignment.GetSubEntities();
            // Keeps only arc sub-entities, so the later foreach cast to AlignmentSubEntityArc
            // matches each item.
            subEntities = subEntities.Where(se => se.SubEntityType == AlignmentSubEntityType.Arc);

            t.ElementCategory = ElementCategory.Alignment;
            t.TestName = rule.Name;
            t.TestDescription = "- " + rule.Description;
            t.Heading1 = RuleCheck.Model.Properties.Resources.TestParameter + rule.Elementart + "  R > Rmin; Rmin = " + rule.Value + rule.Unit;
            t.Heading2 = Resources.DetectedDeviation;
            t.Heading2Colour = "Black";

            double compareValue = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);
            List<Result> results = new List<Result>();

            foreach (AlignmentCurve curve in Entities)
            {
                if (curve.EntityType == AlignmentEntityType.Arc)
                {
                    // The cast relies on the EntityType test above having selected an arc entity.
                    AlignmentArc arc = (AlignmentArc)curve;

                    // Strict comparison: an arc exactly at Rmin passes.
                    if (arc.Radius < compareValue)
                    {

                        Result r = new Result();
                        // Shortfall relative to the minimum radius. Rmin 250 and R 200 give 100 *
                        // 50 / 250 = 20 %.
                        double deviationValue = Math.Round(100 * (((compareValue - arc.Radius) / compareValue)), 2);
                        r.ID = "ID " + arc.EntityId.ToString();
                        try
                        {
                            // curve and arc are the same object under two static types, so the
                            // points and the station describe one element.
                            r.SetMinAndMaxPointForAlignment(curve.StartPoint, curve.EndPoint);


                            var station = (Station)arc.StartStation;
                            r.Station = station.ToString();
                            r.StationValue = arc.StartStation;
                            r.highlightData = new HighlightData(_Alignment, curve.StartStation, curve.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = double.NaN;
                        }
                        r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                        r.Value = "R= " + Math.Round(arc.Radius, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + "m";
                        r.GraphicalZoomValue = r.Value;
                        r.GraphicalZoomValue1 = "R > " + rule.Value + rule.Unit;
                        results.Add(r);
                    }

                }
            }
            // Each arc sub-entity is cast by the foreach; the filter above keeps only arcs.
            foreach (AlignmentSubEntityArc subEntity in subEntities)
            {
                // Same strict test applied to arcs that sit inside composite entities.
                if (subEntity.Radius < compareValue)
                {
                    Result r = new Result();
                    double deviationValue = Math.Round(100 * (((compareValue - subEntity.Radius) / compareValue)), 2);
                    // The parent and position from EntityDictionary build the dotted ID; a missing
                    // key throws outside the try.
                    var details = EntityDictionary[subEntity];
                    string id = details.Item1.EntityId.ToString() + "." + details.Item2.ToString();
                    r.ID = "ID " + id;
                    try
                    {
                        r.SetMinAndMaxPointForAlignment(subEntity.StartPoint, subEntity.EndPoint);

                        var station = (Station)subEntity.StartStation;
                        r.Station = station.ToString();
                        r.StationValue = subEntity.StartStation;
                        r.highlightData = new HighlightData(_Alignment, subEntity.StartStation, subEntity.EndStation, HighlightCategory.Alignment);
                    }
                    catch
                    {
                        r.Station = "NaN";
                        r.StationValue = double.NaN;
                    }
                    r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                    r.Value = "R= " + Math.Round(subEntity.Radius, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + "m";
                    r.GraphicalZoomValue = r.Value;
                    r.GraphicalZoomValue1 = "R > " + rule.Value + rule.Unit;
                    results.Add(r);
                }
            }

            // An empty list yields the green NoDeviation heading.
            if (results.Count == 0)
            {
                t.Heading2 = Resources.NoDeviation;
                t.Heading2Colour = "Green";
            }
            t.Results = results.OrderBy(r => r.StationValue);
            return t;
        }

        /// <summary>
        /// Flags arcs whose radius exceeds the rule value, over arc entities and then arc
        /// sub-entities. It is the reverse of CheckMinimumArcRadius, with the same ID, location and
        /// sorting rules.
        /// </summary>
        public Test CheckMaximumArcRadius(Rule rule)
        {
            Test t = new Test();

            if (_Alignment == null)
            {
                return null;
            }

            var subEntities = _Alignment.GetSubEntities();
            subEntities = subEntities.Where(se => se.SubEntityType == AlignmentSubEntityType.Arc);

            t.ElementCategory = ElementCategory.Alignment;
            t.TestName = rule.Name;
            t.TestDescription = "- " + rule.Description;
            t.Heading1 = RuleCheck.Model.Properties.Resources.TestParameter + rule.Elementart + "  R < Rmax; Rmax = " + rule.Value + rule.Unit;
            t.Heading2 = Resources.DetectedDeviation;
            t.Heading2Colour = "Black";

            // A value that does not parse throws FormatException before any row is built.
            double compareValue = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);
            List<Result> results = new List<Result>();

            foreach (AlignmentCurve curve in Entities)
            {
                if (curve.EntityType == AlignmentEntityType.Arc)
                {
                    AlignmentArc arc = (AlignmentArc)curve;

                    // Strict comparison: an arc exactly at Rmax passes.
                    if (arc.Radius > compareValue)
                    {
                        Result r = new Result();
                        // Excess relative to the maximum. Rmax 1000 and R 1200 give 100 * 200 /
                        // 1000 = 20 %.
                        double deviationValue = Math.Round(100 * (((arc.Radius - compareValue) / compareValue)), 2);
                        r.ID = "ID " + arc.EntityId.ToString();
                        try
                        {
                            r.SetMinAndMaxPointForAlignment(curve.StartPoint, curve.EndPoint);


                            var station = (Station)arc.StartStation;
                            r.Station = station.ToString();
                            r.StationValue = arc.StartStation;
                            r.highlightData = new HighlightData(_Alignment, curve.StartStation, curve.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = double.NaN;
                        }
                        r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                        r.Value = "R= " + Math.Round(arc.Radius, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + "m";
                        r.GraphicalZoomValue = r.Value;
                        r.GraphicalZoomValue1 = "R < " + rule.Value + rule.Unit;
                        results.Add(r);
                    }

                }
            }
            // Arc sub-entities are checked the same way, with dotted IDs from EntityDictionary.
            foreach (AlignmentSubEntityArc subEntity in subEntities)
            {
                if (subEntity.Radius > compareValue)
                {
                    Result r = new Result();
                    // Same percentage as above, computed from the sub-entity radius.
                    double deviationValue = Math.Round(100 * (((subEntity.Radius - compareValue) / compareValue)), 2);
                    var details = EntityDictionary[subEntity];
                    string id = details.Item1.EntityId.ToString() + "." + details.Item2.ToString();
                    r.ID = "ID " + id;
                    try
                    {
                        r.SetMinAndMaxPointForAlignment(subEntity.StartPoint, subEntity.EndPoint);

                        var station = (Station)subEntity.StartStation;
                        r.Station = station.ToString();
                        r.StationValue = subEntity.StartStation;
                        r.highlightData = new HighlightData(_Alignment, subEntity.StartStation, subEntity.EndStation, HighlightCategory.Alignment);
                    }
                    catch
                    {
                        r.Station = "NaN";
                        r.StationValue = double.NaN;
                    }
                    r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                    r.Value = "R= " + Math.Round(subEntity.Radius, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + "m";
                    r.GraphicalZoomValue = r.Value;
                    r.GraphicalZoomValue1 = "R < " + rule.Value + rule.Unit;
                    results.Add(r);
                }
            }

            if (results.Count == 0)
            {
                t.Heading2 = Resources.NoDeviation;
                t.Heading2Colour = "Green";
            }
            // Merged rows sorted by station.
            t.Results = results.OrderBy(r => r.StationValue);
            return t;
        }

        /// <summary>
        /// Flags arcs shorter than the rule value, checking whole arc entities and then arc
        /// sub-entities with the same deviation, ID and location rules as the radius checks.
        /// </summary>
        public Test CheckMinimumArcLength(Rule rule)
        {
            Test t = new Test();

            if (_Alignment == null)
            {
                return null;
            }

            var subEntities = _Alignment.GetSubEntities();
            subEntities = subEntities.Where(se => se.SubEntityType == AlignmentSubEntityType.Arc);

            t.ElementCategory = ElementCategory.Alignment;
            t.TestName = rule.Name;
            t.TestDescription = "- " + rule.Description;
            t.Heading1 = RuleCheck.Model.Properties.Resources.TestParameter + rule.Elementart + "  L > Lmin; Lmin = " + rule.Value + rule.Unit;
            t.Heading2 = Resources.DetectedDeviation;
            t.Heading2Colour = "Black";

            double compareValue = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);
            List<Result> results = new List<Result>();

            foreach (AlignmentCurve curve in Entities)
            {
                if (curve.EntityType == AlignmentEntityType.Arc)
                {
                    AlignmentArc arc = (AlignmentArc)curve;

                    // Compares the arc length along the curve, not its radius; an arc exactly at
                    // Lmin passes.
                    if (arc.Length < compareValue)
                    {
                        Result r = new Result();
                        // Lmin 60 and an arc of 45 give 100 * 15 / 60 = 25 %.
                        double deviationValue = Math.Round(100 * ((compareValue - arc.Length) / compareValue), 2);
                        r.ID = "ID " + arc.EntityId.ToString();
                        try
                        {
                            r.SetMinAndMaxPointForAlignment(curve.StartPoint, curve.EndPoint);

                            var station = (Station)arc.StartStation;
                            r.Station = station.ToString();
                            r.StationValue = arc.StartStation;
                            r.highlightData = new HighlightData(_Alignment, curve.StartStation, curve.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = double.NaN;
                        }
                        r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                        r.Value = "L= " + Math.Round(arc.Length, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + "m";
                        r.GraphicalZoomValue = r.Value;
                        r.GraphicalZoomValue1 = "L > " + rule.Value + rule.Unit;
                        results.Add(r);
                    }

                }
            }
            // Arc sub-entities follow, cast by the foreach after the arc filter.
            foreach (AlignmentSubEntityArc subEntity in subEntities)
            {
                if (subEntity.Length < compareValue)
                {
                    Result r = new Result();
                    // Shortfall from the sub-entity length, in the same form as for whole arcs.
                    double deviationValue = Math.Round(100 * ((compareValue - subEntity.Length) / compareValue), 2);
                    var details = EntityDictionary[subEntity];
                    string id = details.Item1.EntityId.ToString() + "." + details.Item2.ToString();
                    r.ID = "ID " + id;
                    try
                    {
                        r.SetMinAndMaxPointForAlignment(subEntity.StartPoint, subEntity.EndPoint);

                        var station = (Station)subEntity.StartStation;
                        r.Station = station.ToString();
                        r.StationValue = subEntity.StartStation;
                        r.highlightData = new HighlightData(_Alignment, subEntity.StartStation, subEntity.EndStation, HighlightCategory.Alignment);
                    }
                    catch
                    {
                        r.Station = "NaN";
                        r.StationValue = double.NaN;
                    }
                    r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                    r.Value = "L= " + Math.Round(subEntity.Length, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + "m";
                    r.GraphicalZoomValue = r.Value;
                    r.GraphicalZoomValue1 = "L > " + rule.Value + rule.Unit;
                    results.Add(r);
                }
            }

            if (results.Count == 0)
            {
                t.Heading2 = Resources.NoDeviation;
                t.Heading2Colour = "Green";
            }
            // Merged rows sorted by station.
            t.Results = results.OrderBy(r => r.StationValue);
            return t;
        }

        /// <summary>
        /// Flags whole arc entities whose radius is below the rule value, with the neighbour test
        /// below narrowing which arcs count. The rows share the ID, location and sorting form of
        /// the other arc checks.
        /// </summary>
        public Test CheckMinimumArcRaiusAfterLine(Rule rule)
        {
            Test t = new Test();

            if (_Alignment == null)
            {
                return null;
            }

            var subEntities = _Alignment.GetSubEntities();
            subEntities = subEntities.Where(se => se.SubEntityType == AlignmentSubEntityType.Arc);

            t.ElementCategory = ElementCategory.Alignment;
            t.TestName = rule.Name;
            t.TestDescription = "- " + rule.Description;
            t.Heading1 = RuleCheck.Model.Properties.Resources.TestParameter + rule.Elementart + " R > Rmind; Rmind = " + rule.Value + rule.Unit;
            t.Heading2 = Resources.DetectedDeviation;
            t.Heading2Colour = "Black";

            double compareValue = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);
            List<Result> results = new List<Result>();


            // Walks the station-sorted entities and considers only those whose EntityType is Arc.
            foreach (AlignmentCurve Curve in Entities)
            {
                if (Curve.EntityType == AlignmentEntityType.Arc)
                {
                    // An exception anywhere in this block, including the cast of the neighbour, is
                    // swallowed by the empty catch and the arc is skipped.
                    try
                    {
                        // The entity before the arc is looked up by id. If it is in Entities but
                        // is not an AlignmentLine, the cast throws InvalidCastException and the
                        // arc is skipped. If no entity has that id, FirstOrDefault gives null, the
                        // null cast succeeds, and the arc is still tested.
                        AlignmentLine previousEntity = (AlignmentLine)(Entities.Where(e => e.EntityId == Curve.EntityBefore).FirstOrDefault());
                        AlignmentArc arc = (AlignmentArc)Curve;



                        // Strict comparison: an arc exactly at Rmind passes.
                        if (arc.Radius < compareValue)
                        {

                            Result r = new Result();
                            // Rmind 500 and R 400 give 100 * 100 / 500 = 20 %.
                            double deviationValue = Math.Round(100 * (((compareValue - arc.Radius) / compareValue)), 2);
                            r.ID = "ID " + arc.EntityId.ToString();
                            try
                            {
                                r.SetMinAndMaxPointForAlignment(Curve.StartPoint, Curve.EndPoint);

                                var station = (Station)arc.StartStation;
                                r.Station = station.ToString();
                                r.StationValue = arc.StartStation;
                                r.highlightData = new HighlightData(_Alignment, Curve.StartStation, Curve.EndStation, HighlightCategory.Alignment);
                            }
                            catch
                            {
                                r.Station = "NaN";
                                r.StationValue = double.NaN;
                            }
                            r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                            r.Value = "R= " + Math.Round(arc.Radius, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + "m";
                            r.GraphicalZoomValue = r.Value;
                            r.GraphicalZoomValue1 = "R > " + rule.Value + rule.Unit;
                            results.Add(r);
                        }
                    }
                    catch { }
                }
            }

            if (results.Count == 0)
            {
                t.Heading2 = Resources.NoDeviation;
                t.Heading2Colour = "Green";
            }
            // Rows sorted by start station.
            t.Results = results.OrderBy(r => r.StationValue);
            return t;
        }

        /// <summary>
        /// Flags spirals whose parameter A is below a limit. The limit is either a plain number or
        /// a factor times the smaller spiral radius, written like "0.5*R". Spiral sub-entities are
        /// scanned first, then whole spiral entities.
        /// </summary>
        public Test CheckMinimumClothoidParameter(Rule rule)
        {
            Test t = new Test();

            if (_Alignment == null)
            {
                return null;
            }

            t.ElementCategory = ElementCategory.Alignment;
            t.TestName = rule.Name;
            t.TestDescription = "- " + rule.Description;
            t.Heading1 = RuleCheck.Model.Properties.Resources.TestParameter + rule.Elementart + " A > Amin; Amin = " + rule.Value + " " + rule.Unit;
            t.Heading2 = Resources.DetectedDeviation;
            t.Heading2Colour = "Black";

            // Starts at 0 and is parsed again for each spiral on the plain-number path; the radius
            // path uses its own local limit.
            double compareValue = 0;

            var subEntities = _Alignment.GetSubEntities();
            // Keeps only spiral sub-entities, so the foreach cast to AlignmentSubEntitySpiral
            // matches.
            subEntities = subEntities.Where(se => se.SubEntityType == AlignmentSubEntityType.Spiral);


            List<Result> results = new List<Result>();

            foreach (AlignmentSubEntitySpiral subEntity in subEntities)
            {
                // Any capital R selects the radius form. The test is case-sensitive, so "0.5*r"
                // goes to the plain-number path, where it fails to parse.
                if (rule.Value.Contains("R"))
                {

                    // The limit is based on whichever of the entry and exit radius is smaller.
                    double minmR = Math.Min(subEntity.RadiusIn, subEntity.RadiusOut);
                    // Only the text "*R" is removed before parsing. "0.5*R" with radii 400 and 300
                    // gives 0.5 * 300 = 150. A form such as "R/3" leaves text that throws
                    // FormatException, which in this loop is not caught and leaves the method.
                    double HWert = (Convert.ToDouble(rule.Value.Replace("*R", ""), System.Globalization.CultureInfo.InvariantCulture) * minmR);

                    // Strict comparison against the computed limit: A equal to it passes.
                    if (subEntity.A < HWert)
                    {
                        Result r = new Result();
                        // Shortfall relative to the computed limit: a limit of 150 and A of 120
                        // give 100 * 30 / 150 = 20 %.
                        double deviationValue = Math.Round(100 * (((HWert - subEntity.A) / HWert)), 2);
                        // Spiral sub-entities get dotted IDs from EntityDictionary; a missing key
                        // throws outside the try.
                        var details = EntityDictionary[subEntity];
                        string id = details.Item1.EntityId.ToString() + "." + details.Item2.ToString();
                        r.ID = "ID " + id;
                        try
                        {
                            r.SetMinAndMaxPointForAlignment(subEntity.StartPoint, subEntity.EndPoint);

                            var station = (Station)subEntity.StartStation;
                            r.Station = station.ToString();
                            r.StationValue = subEntity.StartStation;
                            r.highlightData = new HighlightData(_Alignment, subEntity.StartStation, subEntity.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = double.NaN;
                        }
                        r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                        r.Value = "A= " + Math.Round(subEntity.A, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                        // Value3 carries the radius the limit was built from, and the zoom label
                        // shows it next to A so the limit can be retraced.
                        r.Value3 = "R= " + Math.Round(minmR, 2).ToString() + " m";
                        r.GraphicalZoomValue = r.Value + " " + r.Value3;
                        r.GraphicalZoomValue1 = "A > " + rule.Value + " " + rule.Unit;
                        results.Add(r);
                    }
                }
                else
                {
                    // Plain-number form, parsed with invariant rules for every spiral.
                    compareValue = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);
                    if (subEntity.A < compareValue)
                    {
                        Result r = new Result();
                        // Amin 100 and A 80 give 100 * 20 / 100 = 20 %.
                        double deviationValue = Math.Round(100 * (((compareValue - subEntity.A) / compareValue)), 2);
                        var details = EntityDictionary[subEntity];
                        string id = details.Item1.EntityId.ToString() + "." + details.Item2.ToString();
                        r.ID = "ID " + id;
                        try
                        {
                            r.SetMinAndMaxPointForAlignment(subEntity.StartPoint, subEntity.EndPoint);


                            var station = (Station)subEntity.StartStation;
                            r.Station = station.ToString();
                            r.StationValue = subEntity.StartStation;
                            r.highlightData = new HighlightData(_Alignment, subEntity.StartStation, subEntity.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = double.NaN;
                        }
                        r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                        r.Value = "A= " + Math.Round(subEntity.A, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                        r.GraphicalZoomValue = r.Value;
                        r.GraphicalZoomValue1 = "A > " + rule.Value + " " + rule.Unit;
                        results.Add(r);
                    }
                }
            }
            // Whole spiral entities are tested with the same two forms. Each one sits inside a try
            // with an empty catch, so an exception there, such as a failed cast or a bad "R" form,
            // skips that spiral instead of leaving the method.
            var spirals = Entities.Where(e => e.EntityType == AlignmentEntityType.Spiral);
            if (spirals != null)
            {
                foreach (AlignmentCurve curve in spirals)
                {
                    try
                    {
                        AlignmentSpiral spiral = (AlignmentSpiral)curve;

                        if (rule.Value.Contains("R"))
                        {
                            // Same radius-based limit as for sub-entities, from the entity's own
                            // entry and exit radii.
                            double minmR = Math.Min(spiral.RadiusIn, spiral.RadiusOut);
                            double HWert = (Convert.ToDouble(rule.Value.Replace("*R", ""), System.Globalization.CultureInfo.InvariantCulture) * minmR);

                            if (spiral.A < HWert)
                            {
                                Result r = new Result();
                                double deviationValue = Math.Round(100 * (((HWert - spiral.A) / HWert)), 2);
                                // Whole spiral entities are identified by entity id alone, without
                                // a position suffix.
                                r.ID = "ID " + spiral.EntityId.ToString();
                                try
                                {
                                    r.SetMinAndMaxPointForAlignment(spiral.StartPoint, spiral.EndPoint);

                                    var station = (Station)spiral.StartStation;
                                    r.Station = station.ToString();
                                    r.StationValue = spiral.StartStation;
                                    r.highlightData = new HighlightData(_Alignment, spiral.StartStation, spiral.EndStation, HighlightCategory.Alignment);
                                }
                                catch
                                {
                                    r.Station = "NaN";
                                    r.StationValue = double.NaN;
                                }
                                r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                                r.Value = "A= " + Math.Round(spiral.A, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                                r.Value3 = "R= " + Math.Round(minmR, 2).ToString() + " m";
                                r.GraphicalZoomValue = r.Value + " " + r.Value3;
                                r.GraphicalZoomValue1 = "A > " + rule.Value + " " + rule.Unit;
                                results.Add(r);
                            }

                        }
                        else
                        {
                            compareValue = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);
                            // Strict comparison with the plain number; A equal to it passes.
                            if (spiral.A < compareValue)
                            {
                                Result r = new Result();
                                // Same shortfall percentage as for sub-entities.
                                double deviationValue = Math.Round(100 * (((compareValue - spiral.A) / compareValue)), 2);
                                r.ID = "ID " + spiral.EntityId.ToString();
                                try
                                {
                                    r.SetMinAndMaxPointForAlignment(spiral.StartPoint, spiral.EndPoint);

                                    var station = (Station)spiral.StartStation;
                                    r.Station = station.ToString();
                                    r.StationValue = spiral.StartStation;
                                    r.highlightData = new HighlightData(_Alignment, spiral.StartStation, spiral.EndStation, HighlightCategory.Alignment);
                                }
                                catch
                                {
                                    r.Station = "NaN";
                                    r.StationValue = double.NaN;
                                }
                                r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                                r.Value = "A= " + Math.Round(spiral.A, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                                r.GraphicalZoomValue = r.Value;
                                r.GraphicalZoomValue1 = "A > " + rule.Value + " " + rule.Unit;
                                results.Add(r);
                            }
                        }
                    }
                    catch { }
                }
            }
            if (results.Count == 0)
            {
                t.Heading2 = Resources.NoDeviation;
                t.Heading2Colour = "Green";
            }
            // Sub-entity and entity rows are merged and sorted by station.
            t.Results = results.OrderBy(r => r.StationValue);
            return t;
        }

        /// <summary>
        /// Counterpart of the minimum clothoid check. It flags spirals whose A exceeds a plain or
        /// radius-based limit, scanning spiral sub-entities first and then spiral entities, with
        /// the same parsing and ID rules.
        /// </summary>
        public Test CheckMaximumClothoidParameter(Rule rule)
        {
            Test t = new Test();

            if (_Alignment == null)
            {
                return null;
            }

            t.ElementCategory = ElementCategory.Alignment;
            t.TestName = rule.Name;
            t.TestDescription = "- " + rule.Description;
            t.Heading1 = RuleCheck.Model.Properties.Resources.TestParameter + rule.Elementart + " A < Amax; Amax = " + rule.Value + " " + rule.Unit;
            t.Heading2 = Resources.DetectedDeviation;
            t.Heading2Colour = "Black";

            double compareValue = 0;

            // Same lazy filter for spiral sub-entities as in the minimum check.
            var subEntities = _Alignment.GetSubEntities();
            subEntities = subEntities.Where(se => se.SubEntityType == AlignmentSubEntityType.Spiral);

            List<Result> results = new List<Result>();

            foreach (AlignmentSubEntitySpiral subEntity in subEntities)
            {
                // The same case-sensitive test for a capital R chooses between the radius form and
                // the plain number.
                if (rule.Value.Contains("R"))
                {
                    double minmR = Math.Min(subEntity.RadiusIn, subEntity.RadiusOut);
                    // "1*R" with radii 300 and 500 gives a limit of 1 * 300 = 300, so a spiral
                    // with A = 320 is flagged.
                    double HWert = (Convert.ToDouble(rule.Value.Replace("*R", ""), System.Globalization.CultureInfo.InvariantCulture) * minmR);

                    // Strict comparison: A equal to the limit passes.
                    if (subEntity.A > HWert)
                    {
                        Result r = new Result();
                        double deviationValue = Math.Round(100 * (((HWert - subEntity.A) / HWert)), 2);
                        var details = EntityDictionary[subEntity];
                        string id = details.Item1.EntityId.ToString() + "." + details.Item2.ToString();
                        r.ID = "ID " + id;
                        try
                        {
                            r.SetMinAndMaxPointForAlignment(subEntity.StartPoint, subEntity.EndPoint);


                            var station = (Station)subEntity.StartStation;
                            r.Station = station.ToString();
                            r.StationValue = subEntity.StartStation;
                            r.highlightData = new HighlightData(_Alignment, subEntity.StartStation, subEntity.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = double.NaN;
                        }
                        r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                        r.Value = "A= " + Math.Round(subEntity.A, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                        // The zoom label shows the radius the limit was built from next to A.
                        r.Value3 = "R= " + Math.Round(minmR, 2).ToString() + " m";
                        r.GraphicalZoomValue = r.Value + " " + r.Value3;
                        r.GraphicalZoomValue1 = "A < " + rule.Value + " " + rule.Unit;
                        results.Add(r);
                    }
                }
                else
                {
                    compareValue = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);

                    // Strict comparison with the plain maximum.
                    if (subEntity.A > compareValue)
                    {
                        Result r = new Result();
                        double deviationValue = Math.Round(100 * (((compareValue - subEntity.A) / compareValue)), 2);
                        // Parent and position from EntityDictionary form the dotted ID; a missing
                        // key throws outside the try.
                        var details = EntityDictionary[subEntity];
                        string id = details.Item1.EntityId.ToString() + "." + details.Item2.ToString();
                        r.ID = "ID " + id;
                        try
                        {
                            r.SetMinAndMaxPointForAlignment(subEntity.StartPoint, subEntity.EndPoint);


                            var station = (Station)subEntity.StartStation;
                            r.Station = station.ToString();
                            r.StationValue = subEntity.StartStation;
                            r.highlightData = new HighlightData(_Alignment, subEntity.StartStation, subEntity.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = double.NaN;
                        }
                        r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                        r.Value = "A= " + Math.Round(subEntity.A, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                        r.GraphicalZoomValue = r.Value;
                        r.GraphicalZoomValue1 = "A < " + rule.Value + " " + rule.Unit;
                        results.Add(r);
                    }
                }
            }
            // Whole spiral entities follow, each inside a try whose empty catch skips that spiral
            // on any exception.
            var spirals = Entities.Where(e => e.EntityType == AlignmentEntityType.Spiral);
            if (spirals != null)
            {
                foreach (AlignmentCurve curve in spirals)
                {
                    try
                    {
                        AlignmentSpiral spiral = (AlignmentSpiral)curve;

                        if (rule.Value.Contains("R"))
                        {
                            double minmR = Math.Min(spiral.RadiusIn, spiral.RadiusOut);
                            // Radius-based limit from the entity's own radii, parsed the same way.
                            double HWert = (Convert.ToDouble(rule.Value.Replace("*R", ""), System.Globalization.CultureInfo.InvariantCulture) * minmR);

                            if (spiral.A > HWert)
                            {
                                Result r = new Result();
                                double deviationValue = Math.Round(100 * (((HWert - spiral.A) / HWert)), 2);
                                r.ID = "ID " + spiral.EntityId.ToString();
                                try
                                {
                                    r.SetMinAndMaxPointForAlignment(spiral.StartPoint, spiral.EndPoint);


                                    var station = (Station)spiral.StartStation;
                                    r.Station = station.ToString();
                                    r.StationValue = spiral.StartStation;
                                    r.highlightData = new HighlightData(_Alignment, spiral.StartStation, spiral.EndStation, HighlightCategory.Alignment);
                                }
                                catch
                                {
                                    r.Station = "NaN";
                                    r.StationValue = double.NaN;
                                }
                                r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                                r.Value = "A= " + Math.Round(spiral.A, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                                r.Value3 = "R= " + Math.Round(minmR, 2).ToString() + " m";
                                r.GraphicalZoomValue = r.Value + " " + r.Value3;
                                r.GraphicalZoomValue1 = "A < " + rule.Value + " " + rule.Unit;
                                results.Add(r);
                            }

                        }
                        else
                        {
                            compareValue = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);
                            // Plain-number limit for whole spirals.
                            if (spiral.A > compareValue)
                            {
                                Result r = new Result();
                                double deviationValue = Math.Round(100 * (((compareValue - spiral.A) / compareValue)), 2);
                                r.ID = "ID " + spiral.EntityId.ToString();
                                try
                                {
                                    r.SetMinAndMaxPointForAlignment(spiral.StartPoint, spiral.EndPoint);

                                    var station = (Station)spiral.StartStation;
                                    r.Station = station.ToString();
                                    r.StationValue = spiral.StartStation;
                                    r.highlightData = new HighlightData(_Alignment, spiral.StartStation, spiral.EndStation, HighlightCategory.Alignment);
                                }
                                catch
                                {
                                    r.Station = "NaN";
                                    r.StationValue = double.NaN;
                                }
                                r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                                r.Value = "A= " + Math.Round(spiral.A, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                                r.GraphicalZoomValue = r.Value;
                                r.GraphicalZoomValue1 = "A < " + rule.Value + " " + rule.Unit;
                                results.Add(r);
                            }
                        }
                    }
                    catch { }
                }
            }

            if (results.Count == 0)
            {
                t.Heading2 = Resources.NoDeviation;
                t.Heading2Colour = "Green";
            }
            // Merged rows sorted by station.
            t.Results = results.OrderBy(r => r.StationValue);
            return t;
        }

        /// <summary>
        /// Compares, for each spiral-curve-spiral entity, the parameter of the entry spiral with
        /// that of the exit spiral. It flags the entity when their ratio exceeds the rule value.
        /// </summary>
        public Test CheckCompositeCurveRatio(Rule rule)
        {
            Test t = new Test();

            if (_Alignment == null)
            {
                return null;
            }

            t.ElementCategory = ElementCategory.Alignment;
            t.TestName = rule.Name;
            t.TestDescription = "- " + rule.Description;
            t.Heading1 = RuleCheck.Model.Properties.Resources.TestParameter + rule.Elementart + "; A1/A2 < " + rule.Value;
            t.Heading2 = Resources.DetectedDeviation;
            t.Heading2Colour = "Black";

            // Parsed once before the loop; a value that does not parse throws FormatException out
            // of the method.
            double compareValue = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);

            List<Result> results = new List<Result>();

            // ToList takes a snapshot of the filtered entities; they keep the station order of
            // Entities.
            foreach (AlignmentCurve curve in Entities.Where(e => e.EntityType == AlignmentEntityType.SpiralCurveSpiral).ToList())
            {
                // A failing cast or property access skips this entity through the empty catch.
                try
                {
                    AlignmentSCS scsCurve = (AlignmentSCS)curve;
                    double a1 = scsCurve.SpiralIn.A;
                    double a2 = scsCurve.SpiralOut.A;

                    // Only A1 divided by A2 is tested. A1 = 200, A2 = 100 and a value of 1.5 give
                    // 2 > 1.5 and a row. A1 = 100 with A2 = 200 gives 0.5, which passes.
                    if ((a1 / a2) > compareValue)
                    {
                        Result r = new Result();
                        // Excess over the allowed ratio: 100 * (2 - 1.5) / 1.5 = 33.33 %.
                        double deviationValue = Math.Round(100 * ((a1 / a2 - compareValue) / compareValue), 2);
                        r.ID = "ID " + scsCurve.EntityId.ToString();
                        try
                        {
                            r.SetMinAndMaxPointForAlignment(scsCurve.StartPoint, scsCurve.EndPoint);

                            Station station = (Station)scsCurve.StartStation;
                            r.Station = station.ToString();
                            r.StationValue = scsCurve.StartStation;
                            r.highlightData = new HighlightData(_Alignment, scsCurve.StartStation, scsCurve.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = double.NaN;
                        }
                        // Value and Value3 show the two parameters, and the zoom label shows them
                        // side by side.
                        r.Value = "A1= " + Math.Round(a1, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                        r.Value3 = "A2= " + Math.Round(a2, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                        r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                        r.GraphicalZoomValue = r.Value + " " + r.Value3;
                        r.GraphicalZoomValue1 = "A1 / A2 < " + rule.Value;
                        results.Add(r);
                    }
                }
                catch { }
            }
            if (results.Count == 0)
            {
                t.Heading2 = Resources.NoDeviation;
                t.Heading2Colour = "Green";
            }
            t.Results = results.OrderBy(r => r.StationValue);
            return t;
        }

        /// <summary>
        /// Compares each spiral-curve-spiral entity with the next one in station order. Where the
        /// two meet at the same station, it reports pairs whose exit and entry spiral parameters
        /// differ.
        /// </summary>
        public Test CheckTurningLineEquality(Rule rule)
        {
            Test t = new Test();

            if (_Alignment == null)
            {
                return null;
            }

            t.ElementCategory = ElementCategory.Alignment;
            t.TestName = rule.Name;
            t.TestDescription = "- " + rule.Description;
            t.Heading1 = RuleCheck.Model.Properties.Resources.TestParameter + rule.Elementart + "; A2=A3";
            t.Heading2 = Resources.DetectedDeviation;
            t.Heading2Colour = "Black";

            List<Result> results = new List<Result>();

            // Filtering keeps the station order of Entities, so index i + 1 is the next
            // spiral-curve-spiral group even when other entities lie between them; the station
            // test below decides whether they touch.
            List<AlignmentCurve> filteredEntities = Entities.Where(e => e.EntityType == AlignmentEntityType.SpiralCurveSpiral).ToList();

            for (int i = 0; i < filteredEntities.Count(); i++)
            {
                // The last group has no successor and is skipped, so with fewer than two groups
                // nothing is compared.
                if (!(i == filteredEntities.Count() - 1))
                {
                    // These casts sit outside the try and rely on the EntityType filter above.
                    AlignmentSCS scsCurve = (AlignmentSCS)filteredEntities[i];
                    AlignmentSCS scsCurveNext = (AlignmentSCS)filteredEntities[i + 1];

                    try
                    {
                        // Exact equality of doubles: a gap or an overlap of any size means the
                        // pair is not compared.
                        if (scsCurve.EndStation == scsCurveNext.StartStation)
                        {
                            // Exact inequality: 100.0 and 100.001 are reported, even though both
                            // display as 100 after rounding.
                            if (scsCurve.SpiralOut.A != scsCurveNext.SpiralIn.A)
                            {
                                Result r = new Result();
                                // The row carries only the first group's id.
                                r.ID = "ID " + scsCurve.EntityId.ToString();
                                try
                                {
                                    // The zoom box spans both groups, while the station and the
                                    // highlight cover only the first one.
                                    r.SetMinAndMaxPointForAlignment(scsCurve.StartPoint, scsCurveNext.EndPoint);

                                    var station = (Station)scsCurve.StartStation;
                                    r.Station = station.ToString();
                                    r.StationValue = scsCurve.StartStation;
                                    r.highlightData = new HighlightData(_Alignment, scsCurve.StartStation, scsCurve.EndStation, HighlightCategory.Alignment);
                                }
                                catch
                                {
                                    r.Station = "NaN";
                                    r.StationValue = double.NaN;
                                }
                                r.Value = "A2= " + Math.Round(scsCurve.SpiralOut.A, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                                // Difference carries the second parameter rather than a
                                // percentage; the zoom label joins both values.
                                r.Difference = "A3= " + Math.Round(scsCurveNext.SpiralIn.A, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                                r.GraphicalZoomValue = r.Value + " " + r.Difference;
                                r.GraphicalZoomValue1 = "A2 = A3";
                                results.Add(r);
                            }
                        }
                    }
                    catch { }
                }

            }
            if (results.Count == 0)
            {
                t.Heading2 = Resources.NoDeviation;
                t.Heading2Colour = "Green";
            }
            // Rows sorted by the first group's start station.
            t.Results = results.OrderBy(r => r.StationValue);
            return t;
        }

        /// <summary>
        /// Uses the same pairing of touching spiral-curve-spiral groups as the equality check. It
        /// flags pairs where the exit spiral's A divided by the next group's entry A exceeds the
        /// rule value, and computes no deviation percentage.
        /// </summary>
        public Test CheckTurningLineRatio(Rule rule)
        {
            Test t = new Test();

            if (_Alignment == null)
            {
                return null;
            }

            t.ElementCategory = ElementCategory.Alignment;
            t.TestName = rule.Name;
            t.TestDescription = "- " + rule.Description;
            t.Heading1 = RuleCheck.Model.Properties.Resources.TestParameter + rule.Elementart + "; A2/A3 < " + rule.Value;
            t.Heading2 = Resources.DetectedDeviation;
            t.Heading2Colour = "Black";

            // Parsed once before the loop; a value that does not parse ends the method with
            // FormatException.
            double compareValue = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);

            List<Result> results = new List<Result>();

            List<AlignmentCurve> filteredEntities = Entities.Where(e => e.EntityType == AlignmentEntityType.SpiralCurveSpiral).ToList();

            for (int i = 0; i < filteredEntities.Count(); i++)
            {
                // Skips the last group, which has no successor.
                if (!(i == filteredEntities.Count() - 1))
                {
                    AlignmentSCS scsCurve = (AlignmentSCS)filteredEntities[i];
                    AlignmentSCS scsCurveNext = (AlignmentSCS)filteredEntities[i + 1];

                    try
                    {
                        // Exact station equality decides whether the two groups form a pair.
                        if (scsCurve.EndStation == scsCurveNext.StartStation)
                        {
                            // A2 = 150, A3 = 100 and a value of 1.2 give 1.5 > 1.2 and a row; with
                            // the sizes swapped the ratio is 0.67 and passes.
                            if ((scsCurve.SpiralOut.A / scsCurveNext.SpiralIn.A) > compareValue)
                            {
                                Result r = new Result();
                                r.ID = "ID " + scsCurve.EntityId.ToString();
                                try
                                {
                                    // The zoom box spans both groups, while the station and
                                    // highlight use the first.
                                    r.SetMinAndMaxPointForAlignment(scsCurve.StartPoint, scsCurveNext.EndPoint);


                                    var station = (Station)scsCurve.StartStation;
                                    r.Station = station.ToString();
                                    r.StationValue = scsCurve.StartStation;
                                    r.highlightData = new HighlightData(_Alignment, scsCurve.StartStation, scsCurve.EndStation, HighlightCategory.Alignment);
                                }
                                catch
                                {
                                    r.Station = "NaN";
                                    r.StationValue = double.NaN;
                                }
                                r.Value = "A2= " + Math.Round(scsCurve.SpiralOut.A, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                                r.Difference = "A3= " + Math.Round(scsCurveNext.SpiralIn.A, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                                r.GraphicalZoomValue = r.Value + " " + r.Difference;
                                r.GraphicalZoomValue1 = "A2 / A3 < " + rule.Value;
                                results.Add(r);
                            }
                        }
                    }
                    catch { }
                }

            }
            if (results.Count == 0)
            {
                t.Heading2 = Resources.NoDeviation;
                t.Heading2Colour = "Green";
            }
            // Rows sorted by the first group's start station.
            t.Results = results.OrderBy(r => r.StationValue);
            return t;
        }

        /// <summary>
        /// Examines curve-tangent-curve entities and reports the straight between the two arcs when
        /// it is shorter than the rule value and the arcs turn in opposite directions.
        /// </summary>
        public Test CheckMinimumLengthBetweenCurves(Rule rule)
        {
            Test t = new Test();

            if (_Alignment == null)
            {
                return null;
            }

            t.ElementCategory = ElementCategory.Alignment;
            t.TestName = rule.Name;
            t.TestDescription = "- " + rule.Description;
            t.Heading1 = RuleCheck.Model.Properties.Resources.TestParameter + rule.Elementart + "; Lmind = " + rule.Value + " " + rule.Unit;
            t.Heading2 = Resources.DetectedDeviation;
            t.Heading2Colour = "Black";

            List<Result> results = new List<Result>();

            // Parsed once before the loop; a value that does not parse throws FormatException.
            double compareValue = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);

            // The foreach casts each filtered entity to AlignmentCTC outside any try, so a failing
            // cast would leave the method.
            foreach (AlignmentCTC curve in Entities.Where(e => e.EntityType == AlignmentEntityType.CurveTangentCurve).ToList())
            {
                AlignmentSubEntityLine line = curve.Tangent;
                AlignmentSubEntityArc line1 = curve.Arc1;
                AlignmentSubEntityArc line2 = curve.Arc2;

                if ((line.Length < compareValue) && (line1.Clockwise != line2.Clockwise)) // checks length of the straight line and if the curves have different direction
                {
                    Result r = new Result();

                    r.ID = "ID " + curve.EntityId.ToString();
                    // Lmind 40 and a tangent of 30 give 100 * 10 / 40 = 25 %.
                    double deviationValue = Math.Round(100 * ((compareValue - line.Length) / compareValue), 2);
                    try
                    {
                        r.SetMinAndMaxPointForAlignment(curve.StartPoint, curve.EndPoint);

                        // The station shown is where the tangent starts, while the points and the
                        // highlight span the whole curve-tangent-curve entity.
                        var station = (Station)line.StartStation;
                        r.Station = station.ToString();
                        r.StationValue = line.StartStation;
                        r.highlightData = new HighlightData(_Alignment, curve.StartStation, curve.EndStation, HighlightCategory.Alignment);
                    }
                    catch
                    {
                        r.Station = "NaN";
                        r.StationValue = double.NaN;
                    }
                    r.Value = "L= " + Math.Round(line.Length, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                    r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                    r.GraphicalZoomValue = r.Value;
                    r.GraphicalZoomValue1 = "L > " + rule.Value + " " + rule.Unit;
                    results.Add(r);
                }
            }
            if (results.Count == 0)
            {
                t.Heading2 = Resources.NoDeviation;
                t.Heading2Colour = "Green";
            }

            // Rows sorted by the tangent start station.
            t.Results = results.OrderBy(r => r.StationValue);
            return t;
        }

        /// <summary>
        /// Reports spiral-curve-spiral-curve-spiral entities whose middle spiral, Spiral2, has an
        /// SPIAngle at or above the rule value.
        /// </summary>
        public Test CheckSCSCSAngle(Rule rule)
        {
            Test t = new Test();

            if (_Alignment == null)
            {
                return null;
            }

            t.ElementCategory = ElementCategory.Alignment;
            t.TestName = rule.Name;
            t.TestDescription = "- " + rule.Description;
            t.Heading1 = RuleCheck.Model.Properties.Resources.TestParameter + rule.Elementart + " γ(A2) < " + rule.Value + " " + rule.Unit;
            t.Heading2 = Resources.DetectedDeviation;
            t.Heading2Colour = "Black";

            List<Result> results = new List<Result>();
            // Parsed once before the loop; a value that does not parse throws FormatException.
            double compareValue = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);

            // The foreach casts each filtered entity to AlignmentSCSCS outside any try.
            foreach (AlignmentSCSCS scsscsCurve in Entities.Where(e => e.EntityType == AlignmentEntityType.SpiralCurveSpiralCurveSpiral).ToList())
            {
                AlignmentSubEntitySpiral subEntity = scsscsCurve.Spiral2;
                // Greater or equal: an angle exactly at the limit is already reported, with a
                // deviation of 0 %.
                if (subEntity.SPIAngle >= compareValue)
                {
                    Result r = new Result();
                    r.ID = "ID " + scsscsCurve.EntityId.ToString();
                    // A limit of 10 and an SPIAngle of 12 give 100 * 2 / 10 = 20 %.
                    double deviationValue = Math.Round(100 * ((subEntity.SPIAngle - compareValue) / compareValue), 2);
                    try
                    {
                        r.SetMinAndMaxPointForAlignment(scsscsCurve.StartPoint, scsscsCurve.EndPoint);

                        var station = (Station)scsscsCurve.StartStation;
                        r.Station = station.ToString();
                        r.StationValue = scsscsCurve.StartStation;
                        r.highlightData = new HighlightData(_Alignment, scsscsCurve.StartStation, scsscsCurve.EndStation, HighlightCategory.Alignment);
                    }
                    catch
                    {
                        r.Station = "NaN";
                        r.StationValue = double.NaN;
                    }
                    // The value text always ends in " gon", whatever rule.Unit holds.
                    r.Value = "γ(A2)= " + Math.Round(subEntity.SPIAngle, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " gon";
                    r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                    r.GraphicalZoomValue = r.Value;
                    r.GraphicalZoomValue1 = "γ(A2) <  " + rule.Value;
                    results.Add(r);
                }

            }
            if (results.Count == 0)
            {
                t.Heading2 = Resources.NoDeviation;
                t.Heading2Colour = "Green";
            }
            // Rows sorted by group start station.
            t.Results = results.OrderBy(r => r.StationValue);
            return t;
        }

        /// <summary>
        /// Reports spiral-curve-spiral-curve-spiral entities whose two arc radii differ. The rule
        /// supplies only the name and texts; no threshold is parsed.
        /// </summary>
        public Test CheckSCSCSRatio(Rule rule)
        {
            Test t = new Test();

            if (_Alignment == null)
            {
                return null;
            }

            t.ElementCategory = ElementCategory.Alignment;
            t.TestName = rule.Name;
            t.TestDescription = "- " + rule.Description;
            t.Heading1 = RuleCheck.Model.Properties.Resources.TestParameter + rule.Elementart + " R1≠R2";
            t.Heading2 = Resources.DetectedDeviation;
            t.Heading2Colour = "Black";

            List<Result> results = new List<Result>();

            foreach (AlignmentSCSCS curve in Entities.Where(e => e.EntityType == AlignmentEntityType.SpiralCurveSpiralCurveSpiral).ToList())
            {
                AlignmentSubEntityArc arc1 = curve.Arc1;
                AlignmentSubEntityArc arc2 = curve.Arc2;

                // Exact inequality: radii of 300 and 300.0001 are reported even though both
                // display as 300.
                if (arc1.Radius != arc2.Radius)
                {
                    Result r = new Result();
                    r.ID = "ID " + curve.EntityId.ToString();
                    try
                    {
                        r.SetMinAndMaxPointForAlignment(curve.StartPoint, curve.EndPoint);

                        var station = (Station)curve.StartStation;
                        r.Station = station.ToString();
                        r.StationValue = curve.StartStation;
                        r.highlightData = new HighlightData(_Alignment, curve.StartStation, curve.EndStation, HighlightCategory.Alignment);
                    }
                    catch
                    {
                        r.Station = "NaN";
                        r.StationValue = double.NaN;
                    }
                    // Value and Difference show the two radii, which the zoom label joins.
                    r.Value = "R1= " + Math.Round(arc1.Radius, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                    r.Difference = "R2= " + Math.Round(arc2.Radius, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                    r.GraphicalZoomValue = r.Value + " " + r.Difference;
                    r.GraphicalZoomValue1 = "R1≠R2";
                    results.Add(r);
                }

            }
            if (results.Count == 0)
            {
                t.Heading2 = Resources.NoDeviation;
                t.Heading2Colour = "Green";
            }
            // Rows sorted by group start station.
            t.Results = results.OrderBy(r => r.StationValue);
            return t;
        }

        /// <summary>
        /// For each arc entity, measures the change of direction between the straight before it and
        /// the straight after it. It flags arcs where that angle exceeds the rule value.
        /// </summary>
        public Test CheckFlachbogenDirectionalAngle(Rule rule)
        {
            Test t = new Test();

            if (_Alignment == null)
            {
                return null;
            }

            // Parsed before the heading is built, because the heading prints the parsed number.
            double compareValue = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);

            t.ElementCategory = ElementCategory.Alignment;
            t.TestName = rule.Name;
            t.TestDescription = "- " + rule.Description;
            t.Heading1 = RuleCheck.Model.Properties.Resources.TestParameter + rule.Elementart + " γ < " + compareValue.ToString() + " " + rule.Unit;
            t.Heading2 = Resources.DetectedDeviation;
            t.Heading2Colour = "Black";

            List<Result> results = new List<Result>();

            // The foreach casts each arc entity to AlignmentArc outside the try.
            foreach (AlignmentArc Arc in Entities.Where(e => e.EntityType == AlignmentEntityType.Arc).ToList())
            {
                try
                {
                    // FirstOrDefault gives null when no entity in Entities has the neighbour's id;
                    // the null passes the cast and makes the vector line below throw
                    // NullReferenceException. A neighbour that is not an AlignmentLine throws
                    // InvalidCastException. Either way the empty catch skips the arc, so only arcs
                    // with a straight on both sides are measured.
                    AlignmentLine lineBefore = (AlignmentLine)(Entities.Where(e => e.EntityId == Arc.EntityBefore).FirstOrDefault());
                    AlignmentLine lineAfter = (AlignmentLine)(Entities.Where(e => e.EntityId == Arc.EntityAfter).FirstOrDefault());

                    // Each vector runs from a straight's start to its end, so the angle compares
                    // directions of travel.
                    Vector2d vector1 = lineBefore.StartPoint.GetVectorTo(lineBefore.EndPoint);
                    Vector2d vector2 = lineAfter.StartPoint.GetVectorTo(lineAfter.EndPoint);

                    // GetAngleTo returns the unsigned angle between the two directions in 0..π
                    // radians, scaled here to gon by 200/π, the unit of the rule. Lines along (1,0)
                    // and (0,1) give π/2, that is 100 gon. Left and right turns are not distinguished.
                    double angle = (200.0 / Math.PI) * (vector1.GetAngleTo(vector2));

                    // Strict comparison. A limit of 10 gon and a 12 gon turn give a row with 100 *
                    // 2 / 10 = 20 %; exactly 10 gon passes.
                    if (angle > compareValue)
                    {
                        Result r = new Result();
                        double deviationValue = Math.Round(100 * ((angle - compareValue) / compareValue), 2);
                        r.ID = "ID " + Arc.EntityId.ToString();
                        try
                        {
                            // The zoom box and highlight run from the start of the preceding
                            // straight to the end of the following one, covering the whole bend.
                            r.SetMinAndMaxPointForAlignment(lineBefore.StartPoint, lineAfter.EndPoint);

                            var station = (Station)Arc.StartStation;
                            r.Station = station.ToString();
                            r.StationValue = Arc.StartStation;
                            r.highlightData = new HighlightData(_Alignment, lineBefore.StartStation, lineAfter.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = double.NaN;
                        }
                        r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                        r.Value = "γ= " + Math.Round(angle, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " gon";
                        r.GraphicalZoomValue = r.Value;
                        r.GraphicalZoomValue1 = "γ < " + compareValue.ToString() + " " + rule.Unit;
                        results.Add(r);
                    }
                }
                catch { }
            }
            if (results.Count == 0)
            {
                t.Heading2 = Resources.NoDeviation;
                t.Heading2Colour = "Green";
            }
            // Rows sorted by arc start station.
            t.Results = results.OrderBy(r => r.StationValue);
            return t;
        }

        /// <summary>
        /// Flags arc entities shorter than the rule value, using the neighbouring straights for the
        /// zoom box and the highlight range.
        /// </summary>
        public Test CheckFlachbogenLength(Rule rule)
        {
            Test t = new Test();

            if (_Alignment == null)
            {
                return null;
            }

            double compareValue = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);

            t.ElementCategory = ElementCategory.Alignment;
            t.TestName = rule.Name;
            t.TestDescription = "- " + rule.Description;
            t.Heading1 = RuleCheck.Model.Properties.Resources.TestParameter + rule.Elementart + " L > Lmind; Lmind = " + compareValue.ToString() + " " + rule.Unit;
            t.Heading2 = Resources.DetectedDeviation;
            t.Heading2Colour = "Black";

            List<Result> results = new List<Result>();

            foreach (AlignmentArc Arc in Entities.Where(e => e.EntityType == AlignmentEntityType.Arc).ToList())
            {
                try
                {
                    // A neighbour that is not an AlignmentLine makes the cast throw, and the outer
                    // catch skips the arc. A missing neighbour gives null instead: the arc is
                    // still measured and, if too short, gets a row with "NaN" station because
                    // reading the null neighbour's StartPoint throws inside the inner try.
                    AlignmentLine lineBefore = (AlignmentLine)(Entities.Where(e => e.EntityId == Arc.EntityBefore).FirstOrDefault());
                    AlignmentLine lineAfter = (AlignmentLine)(Entities.Where(e => e.EntityId == Arc.EntityAfter).FirstOrDefault());

                    // Strict comparison: an arc exactly at Lmind passes.
                    if (Arc.Length < compareValue)
                    {
                        Result r = new Result();
                        // Lmind 80 and an arc of 60 give 100 * 20 / 80 = 25 %.
                        double deviationValue = Math.Round(100 * ((compareValue - Arc.Length) / compareValue), 2);
                        r.ID = "ID " + Arc.EntityId.ToString();
                        try
                        {
                            // Location spans from the straight before to the straight after.
                            r.SetMinAndMaxPointForAlignment(lineBefore.StartPoint, lineAfter.EndPoint);

                            var station = (Station)Arc.StartStation;
                            r.Station = station.ToString();
                            r.StationValue = Arc.StartStation;
                            r.highlightData = new HighlightData(_Alignment, lineBefore.StartStation, lineAfter.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = double.NaN;
                        }
                        r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                        r.Value = "L= " + Math.Round(Arc.Length, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                        r.GraphicalZoomValue = r.Value;
                        r.GraphicalZoomValue1 = "L > " + compareValue.ToString() + " " + rule.Unit;
                        results.Add(r);
                    }
                }
                catch { }
            }
            if (results.Count == 0)
            {
                t.Heading2 = Resources.NoDeviation;
                t.Heading2Colour = "Green";
            }
            // Rows sorted by arc start station.
            t.Results = results.OrderBy(r => r.StationValue);
            return t;
        }

        /// <summary>
        /// Applies the direction-change test to spiral-tangent-spiral entities. It flags those
        /// whose straights on either side differ in direction by more than the rule value.
        /// </summary>
        public Test CheckScheitelklothoidDeirectionalAngle(Rule rule)
        {
            Test t = new Test();

            if (_Alignment == null)
            {
                return null;
            }

            // Parsed once before the loop and reused in the heading and labels.
            double compareValue = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);

            t.ElementCategory = ElementCategory.Alignment;
            t.TestName = rule.Name;
            t.TestDescription = "- " + rule.Description;
            t.Heading1 = RuleCheck.Model.Properties.Resources.TestParameter + rule.Elementart + " γ < " + compareValue.ToString() + " " + rule.Unit;
            t.Heading2 = Resources.DetectedDeviation;
            t.Heading2Colour = "Black";

            List<Result> results = new List<Result>();

            // Spiral-tangent-spiral entities are cast to AlignmentSTS by the foreach itself,
            // outside the try.
            foreach (AlignmentSTS Scheitelklothoid in Entities.Where(e => e.EntityType == AlignmentEntityType.SpiralTangentSpiral).ToList())
            {
                try
                {
                    // As for arcs, a missing neighbour or one that is not a straight ends in the
                    // empty catch, and the entity is skipped.
                    AlignmentLine lineBefore = (AlignmentLine)(Entities.Where(e => e.EntityId == Scheitelklothoid.EntityBefore).FirstOrDefault());
                    AlignmentLine lineAfter = (AlignmentLine)(Entities.Where(e => e.EntityId == Scheitelklothoid.EntityAfter).FirstOrDefault());

                    Vector2d vector1 = lineBefore.StartPoint.GetVectorTo(lineBefore.EndPoint);
                    Vector2d vector2 = lineAfter.StartPoint.GetVectorTo(lineAfter.EndPoint);

                    // Unsigned angle between the straights before and after the group, scaled from
                    // radians to gon by 200/π.
                    double angle = (200.0 / Math.PI) * (vector1.GetAngleTo(vector2));

                    // Strict comparison; an angle exactly at the limit passes.
                    if (angle > compareValue)
                    {
                        Result r = new Result();
                        // A limit of 20 gon and a 25 gon turn give 100 * 5 / 20 = 25 %.
                        double deviationValue = Math.Round(100 * ((angle - compareValue) / compareValue), 2);
                        r.ID = "ID " + Scheitelklothoid.EntityId.ToString();
                        try
                        {
                            r.SetMinAndMaxPointForAlignment(lineBefore.StartPoint, lineAfter.EndPoint);

                            var station = (Station)Scheitelklothoid.StartStation;
                            r.Station = station.ToString();
                            r.StationValue = Scheitelklothoid.StartStation;
                            r.highlightData = new HighlightData(_Alignment, lineBefore.StartStation, lineAfter.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = double.NaN;
                        }
                        r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                        r.Value = "γ= " + Math.Round(angle, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " gon";
                        r.GraphicalZoomValue = r.Value;
                        r.GraphicalZoomValue1 = "γ < " + compareValue.ToString() + " " + rule.Unit;
                        results.Add(r);
                    }
                }
                catch { }
            }
            if (results.Count == 0)
            {
                t.Heading2 = Resources.NoDeviation;
                t.Heading2Colour = "Green";
            }
            // Rows sorted by group start station.
            t.Results = results.OrderBy(r => r.StationValue);
            return t;
        }

        /// <summary>
        /// Flags spiral-tangent-spiral entities whose total Length is below the rule value.
        /// </summary>
        public Test CheckScheitelklothoideLength(Rule rule)
        {
            Test t = new Test();

            if (_Alignment == null)
            {
                return null;
            }

            double compareValue = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);

            t.ElementCategory = ElementCategory.Alignment;
            t.TestName = rule.Name;
            t.TestDescription = "- " + rule.Description;
            t.Heading1 = RuleCheck.Model.Properties.Resources.TestParameter + rule.Elementart + " L > Lmind; Lmind = " + compareValue.ToString() + " " + rule.Unit;
            t.Heading2 = Resources.DetectedDeviation;
            t.Heading2Colour = "Black";

            List<Result> results = new List<Result>();

            // The foreach casts each filtered entity to AlignmentSTS outside the try.
            foreach (AlignmentSTS SS in Entities.Where(e => e.EntityType == AlignmentEntityType.SpiralTangentSpiral))
            {
                try
                {
                    // A neighbour that is not a straight makes the cast throw and skips the
                    // entity. A missing one gives null, so a short entity still yields a row, but
                    // with "NaN" station.
                    AlignmentLine lineBefore = (AlignmentLine)(Entities.Where(e => e.EntityId == SS.EntityBefore).FirstOrDefault());
                    AlignmentLine lineAfter = (AlignmentLine)(Entities.Where(e => e.EntityId == SS.EntityAfter).FirstOrDefault());

                    // Strict comparison: Lmind 120 and a length of 90 give 100 * 30 / 120 = 25 %.
                    if (SS.Length < compareValue)
                    {
                        Result r = new Result();
                        double deviationValue = Math.Round(100 * ((compareValue - SS.Length) / compareValue), 2);
                        r.ID = "ID " + SS.EntityId.ToString();
                        try
                        {
                            r.SetMinAndMaxPointForAlignment(lineBefore.StartPoint, lineAfter.EndPoint);

                            var station = (Station)SS.StartStation;
                            r.Station = station.ToString();
                            r.StationValue = SS.StartStation;
                            r.highlightData = new HighlightData(_Alignment, lineBefore.StartStation, lineAfter.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = double.NaN;
                        }
                        r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                        r.Value = "L= " + Math.Round(SS.Length, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                        r.GraphicalZoomValue = r.Value;
                        r.GraphicalZoomValue1 = "L > " + compareValue.ToString() + " " + rule.Unit;
                        results.Add(r);
                    }
                }
                catch { }
            }
            if (results.Count == 0)
            {
                t.Heading2 = Resources.NoDeviation;
                t.Heading2Colour = "Green";
            }
            // Rows sorted by group start station.
            t.Results = results.OrderBy(r => r.StationValue);
            return t;
        }

        /// <summary>
        /// Reports spiral-tangent-spiral entities whose entry and exit spirals have different
        /// parameters A.
        /// </summary>
        public Test CheckScheitelklothoideEquality(Rule rule)
        {
            Test t = new Test();

            if (_Alignment == null)
            {
                return null;
            }

            t.ElementCategory = ElementCategory.Alignment;
            t.TestName = rule.Name;
            t.TestDescription = "- " + rule.Description;
            t.Heading1 = RuleCheck.Model.Properties.Resources.TestParameter + rule.Elementart + "; A1 = A2 ";
            t.Heading2 = Resources.DetectedDeviation;
            t.Heading2Colour = "Black";

            List<Result> results = new List<Result>();

            foreach (AlignmentSTS SS in Entities.Where(e => e.EntityType == AlignmentEntityType.SpiralTangentSpiral))
            {
                try
                {
                    // The neighbours serve only for the location, yet a neighbour that is not a
                    // straight still makes the cast throw and skips the entity.
                    AlignmentLine lineBefore = (AlignmentLine)(Entities.Where(e => e.EntityId == SS.EntityBefore).FirstOrDefault());
                    AlignmentLine lineAfter = (AlignmentLine)(Entities.Where(e => e.EntityId == SS.EntityAfter).FirstOrDefault());

                    AlignmentSubEntitySpiral spiral1 = SS.SpiralIn;
                    AlignmentSubEntitySpiral spiral2 = SS.SpiralOut;

                    // Exact inequality of doubles: 100.0 against 100.001 is reported.
                    if (spiral1.A != spiral2.A)
                    {
                        Result r = new Result();
                        r.ID = "ID " + SS.EntityId.ToString();
                        try
                        {
                            r.SetMinAndMaxPointForAlignment(lineBefore.StartPoint, lineAfter.EndPoint);

                            var station = (Station)SS.StartStation;
                            r.Station = station.ToString();
                            r.StationValue = SS.StartStation;
                            r.highlightData = new HighlightData(_Alignment, lineBefore.StartStation, lineAfter.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = double.NaN;
                        }
                        // Value and Difference show the two parameters, joined in the zoom label.
                        r.Value = "A1= " + Math.Round(spiral1.A, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                        r.Difference = "A2= " + Math.Round(spiral2.A, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                        r.GraphicalZoomValue = r.Value + " " + r.Difference;
                        r.GraphicalZoomValue1 = "A1 = A2";
                        results.Add(r);
                    }
                }
                catch { }
            }
            if (results.Count == 0)
            {
                t.Heading2 = Resources.NoDeviation;
                t.Heading2Colour = "Green";
            }
            // Rows sorted by group start station.
            t.Results = results.OrderBy(r => r.StationValue);
            return t;
        }

        /// <summary>
        /// Like the equality check for spiral-tangent-spiral entities, but reports only when the
        /// two spirals also differ in CurveType.
        /// </summary>
        public Test CheckWendeklothoideOppositeCurveEquality(Rule rule)
        {
            Test t = new Test();

            if (_Alignment == null)
            {
                return null;
            }

            t.ElementCategory = ElementCategory.Alignment;
            t.TestName = rule.Name;
            t.TestDescription = "- " + rule.Description;
            t.Heading1 = RuleCheck.Model.Properties.Resources.TestParameter + rule.Elementart + " A1 = A2 ";
            t.Heading2 = Resources.DetectedDeviation;
            t.Heading2Colour = "Black";

            List<Result> results = new List<Result>();

            foreach (AlignmentSTS SS in Entities.Where(e => e.EntityType == AlignmentEntityType.SpiralTangentSpiral).ToList())
            {
                try
                {
                    // The neighbour casts follow the same skip rules as in the other
                    // spiral-tangent-spiral checks.
                    AlignmentLine lineBefore = (AlignmentLine)(Entities.Where(e => e.EntityId == SS.EntityBefore).FirstOrDefault());
                    AlignmentLine lineAfter = (AlignmentLine)(Entities.Where(e => e.EntityId == SS.EntityAfter).FirstOrDefault());


                    AlignmentSubEntitySpiral spiral1 = SS.SpiralIn;
                    AlignmentSubEntitySpiral spiral2 = SS.SpiralOut;

                    // Both conditions must hold: spirals of equal A, or of the same CurveType,
                    // produce no row.
                    if ((spiral1.A != spiral2.A) && (spiral1.CurveType != spiral2.CurveType))
                    {
                        Result r = new Result();
                        r.ID = "ID " + SS.EntityId.ToString();
                        try
                        {
                            r.SetMinAndMaxPointForAlignment(lineBefore.StartPoint, lineAfter.EndPoint);

                            var station = (Station)SS.StartStation;
                            r.Station = station.ToString();
                            r.StationValue = SS.StartStation;
                            r.highlightData = new HighlightData(_Alignment, lineBefore.StartStation, lineAfter.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = double.NaN;
                        }
                        r.Value = "A1= " + Math.Round(spiral1.A, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                        r.Difference = "A2= " + Math.Round(spiral2.A, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                        r.GraphicalZoomValue = r.Value + " " + r.Difference;
                        r.GraphicalZoomValue1 = "A1 = A2";
                        results.Add(r);
                    }
                }
                catch { }
            }
            if (results.Count == 0)
            {
                t.Heading2 = Resources.NoDeviation;
                t.Heading2Colour = "Green";
            }
            // Rows sorted by group start station.
            t.Results = results.OrderBy(r => r.StationValue);
            return t;
        }

        /// <summary>
        /// Adds a ratio threshold to the opposite-curve test. It flags spiral-tangent-spiral
        /// entities whose spirals differ in A and in CurveType and whose A1 / A2 exceeds the rule
        /// value.
        /// </summary>
        public Test CheckWendeklothoideOppositeCurveRatio(Rule rule)
        {
            Test t = new Test();

            if (_Alignment == null)
            {
                return null;
            }

            t.ElementCategory = ElementCategory.Alignment;
            t.TestName = rule.Name;
            t.TestDescription = "- " + rule.Description;
            t.Heading1 = RuleCheck.Model.Properties.Resources.TestParameter + rule.Elementart + " A1 = A2 ";
            t.Heading2 = Resources.DetectedDeviation;
            t.Heading2Colour = "Black";

            // Parsed once before the loop; a value that does not parse throws FormatException.
            double compareValue = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);
            List<Result> results = new List<Result>();

            foreach (AlignmentSTS SS in Entities.Where(e => e.EntityType == AlignmentEntityType.SpiralTangentSpiral).ToList())
            {
                try
                {
                    AlignmentLine lineBefore = (AlignmentLine)(Entities.Where(e => e.EntityId == SS.EntityBefore).FirstOrDefault());
                    AlignmentLine lineAfter = (AlignmentLine)(Entities.Where(e => e.EntityId == SS.EntityAfter).FirstOrDefault());

                    AlignmentSubEntitySpiral spiral1 = SS.SpiralIn;
                    AlignmentSubEntitySpiral spiral2 = SS.SpiralOut;

                    // All three must hold: A1 = 150 and A2 = 100 of different CurveType with a
                    // value of 1.2 give 1.5 > 1.2 and a row.
                    if ((spiral1.A != spiral2.A) && (spiral1.CurveType != spiral2.CurveType) && ((spiral1.A / spiral2.A) > compareValue))
                    {
                        Result r = new Result();
                        r.ID = "ID " + SS.EntityId.ToString();
                        // Excess over the allowed ratio: 100 * (1.5 - 1.2) / 1.2 = 25 %.
                        double deviationValue = Math.Round(100 * ((spiral1.A / spiral2.A - compareValue) / compareValue), 2);
                        try
                        {
                            r.SetMinAndMaxPointForAlignment(lineBefore.StartPoint, lineAfter.EndPoint);


                            var station = (Station)SS.StartStation;
                            r.Station = station.ToString();
                            r.StationValue = SS.StartStation;
                            r.highlightData = new HighlightData(_Alignment, lineBefore.StartStation, lineAfter.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = double.NaN;
                        }
                        r.Value = "A1= " + Math.Round(spiral1.A, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                        r.Value3 = "A2= " + Math.Round(spiral2.A, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " m";
                        r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                        r.GraphicalZoomValue = r.Value + " " + r.Difference;
                        r.GraphicalZoomValue1 = "A1 = A2";
                        results.Add(r);
                    }
                }
                catch { }
            }
            if (results.Count == 0)
            {
                t.Heading2 = Resources.NoDeviation;
                t.Heading2Colour = "Green";
            }
            // Rows sorted by group start station.
            t.Results = results.OrderBy(r => r.StationValue);
            return t;
        }

        /// <summary>
        /// Flags spiral-tangent-spiral entities whose two spirals share a Direction while the
        /// straights on either side change direction by less than the rule value.
        /// </summary>
        public Test CheckEiklothoideDirectionalAngle(Rule rule)
        {
            Test t = new Test();

            if (_Alignment == null)
            {
                return null;
            }

            // Parsed once before the loop and reused in the heading and labels.
            double compareValue = Convert.ToDouble(rule.Value, System.Globalization.CultureInfo.InvariantCulture);

            t.ElementCategory = ElementCategory.Alignment;
            t.TestName = rule.Name;
            t.TestDescription = "- " + rule.Description;
            t.Heading1 = RuleCheck.Model.Properties.Resources.TestParameter + rule.Elementart + " γ > " + compareValue.ToString() + " " + rule.Unit;
            t.Heading2 = Resources.DetectedDeviation;
            t.Heading2Colour = "Black";

            List<Result> results = new List<Result>();

            foreach (AlignmentSTS SS in Entities.Where(e => e.EntityType == AlignmentEntityType.SpiralTangentSpiral).ToList())
            {
                try
                {
                    // A missing neighbour or one that is not a straight ends in the empty catch,
                    // since the vectors need both straights.
                    AlignmentLine lineBefore = (AlignmentLine)(Entities.Where(e => e.EntityId == SS.EntityBefore).FirstOrDefault());
                    AlignmentLine lineAfter = (AlignmentLine)(Entities.Where(e => e.EntityId == SS.EntityAfter).FirstOrDefault());

                    AlignmentSubEntitySpiral spiral1 = SS.SpiralIn;
                    AlignmentSubEntitySpiral spiral2 = SS.SpiralOut;

                    Vector2d vector1 = lineBefore.StartPoint.GetVectorTo(lineBefore.EndPoint);
                    Vector2d vector2 = lineAfter.StartPoint.GetVectorTo(lineAfter.EndPoint);

                    // Same unsigned angle in 0..π radians scaled to gon by 200/π as in the flat-curve
                    // check.
                    double angle = (200.0 / Math.PI) * (vector1.GetAngleTo(vector2));

                    // Both conditions must hold. With a limit of 50 gon, a 40 gon turn between
                    // spirals of equal Direction is reported, while spirals of different Direction
                    // never are.
                    if ((spiral1.Direction == spiral2.Direction) && (angle < compareValue))
                    {
                        Result r = new Result();
                        double deviationValue = Math.Round(100 * ((angle - compareValue) / compareValue), 2);
                        r.ID = "ID " + SS.EntityId.ToString();
                        try
                        {
                            // The zoom box and highlight span from the straight before to the
                            // straight after.
                            r.SetMinAndMaxPointForAlignment(lineBefore.StartPoint, lineAfter.EndPoint);

                            var station = (Station)SS.StartStation;
                            r.Station = station.ToString();
                            r.StationValue = SS.StartStation;
                            r.highlightData = new HighlightData(_Alignment, lineBefore.StartStation, lineAfter.EndStation, HighlightCategory.Alignment);
                        }
                        catch
                        {
                            r.Station = "NaN";
                            r.StationValue = double.NaN;
                        }
                        r.Difference = Resources.Deviation + deviationValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";
                        r.Value = "γ= " + Math.Round(angle, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) + " gon";
                        r.GraphicalZoomValue = r.Value;
                        r.GraphicalZoomValue1 = "γ > " + compareValue.ToString() + " " + rule.Unit;
                        results.Add(r);
                    }
                }
                catch { }
            }
            if (results.Count == 0)
            {
                t.Heading2 = Resources.NoDeviation;
                t.Heading2Colour = "Green";
            }
            // Rows sorted by group start station, with NaN stations first.
            t.Results = results.OrderBy(r => r.StationValue);
            return t;
        }
    }
}
