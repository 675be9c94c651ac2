/*
 * Runs design-rule checks on a Civil 3D vertical profile: minimum and maximum tangent grade,
 * minimum crest and sag curve radius, and minimum tangent length. The constructor resolves the
 * alignment, the profile and its profile view once. It clears the profile when the profile does
 * not belong to the alignment, and every check then returns null instead of running. CheckAllRules
 * looks up each rule by key in a category and calls the matching check only when the rule asks to
 * be performed. Each check builds a Test with headings, adds one Result per offending entity with
 * its deviation, station and highlight geometry, and orders the results by station.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Microsoft.Win32;
using RuleCheck.Model.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AcApplication = Autodesk.AutoCAD.ApplicationServices.Application;

namespace RuleCheck.Model.Checker
{
    /// <summary>
    /// Holds the objects for one profile and alignment pair; the three properties are get-only, so
    /// every check reads the same objects for the checker's whole life.
    /// </summary>
    public class ProfileChecker
    {
        #region Properties

        /// <summary>
        /// Null when the profile is not part of the alignment; each check tests for this and
        /// returns null.
        /// </summary>
        public Profile Profile { get; }
        public Autodesk.Civil.DatabaseServices.Alignment Alignment { get; }

        /// <summary>
        /// Passed to SetMinAndMaxPointForProfile and FindXYAtStationAndElevation to place highlight
        /// points; an exception from that placement is caught per result, not per check.
        /// </summary>
        public ProfileView ProfileView { get; }

        #endregion Properties

        #region Constructors

        public ProfileChecker(ObjectId<Profile> profile, ObjectId<Autodesk.Civil.DatabaseServices.Alignment> alignment)
        {
            Alignment = CivilExplorer.GetAlignment(alignment);
            Profile = CivilExplorer.GetProfile(profile);
            // Only an answer of exactly true keeps the profile; the profile view is still looked
            // up on the next line with the possibly null profile.
            if (CivilExplorer.IsProfileInAlignment(Alignment, Profile) != true)
                Profile = null;
            ProfileView = CivilExplorer.GetProfileView(Alignment, Profile);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Appends to Results in a fixed order: minimum grade, maximum grade, crest radius, sag
        /// radius, tangent length. rule.IsPerformTest() is evaluated before the profile null test
        /// in each condition, so every one of the five key lookups must return a rule even when the
        /// profile is null.
        /// </summary>
        public void CheckAllRules(Category category, ICollection<Test> Results)
        {
            Rule rule;
            #region Minimum Grade

            rule = category.GetRule("MinimumGrade");
            if (rule.IsPerformTest() && Profile != null)
            {
                Results.Add(CheckMinimumGrade(rule));
            }
            #endregion Minimum Grade
            #region Maximum Grade

            rule = category.GetRule("MaximumGrade");
            if (rule.IsPerformTest() && Profile != null)
            {
                Results.Add(CheckMaximumGrade(rule));
            }
            #endregion Maximum Grade
            #region Minimum Crest Radius

            rule = category.GetRule("MinimumCrestRadius");
            if (rule.IsPerformTest() && Profile != null)
            {
                Results.Add(CheckMinimumCrestRadius(rule));
            }
            #endregion Minimum Crest Radius
            #region Minimum Sag Radius
            rule = category.GetRule("MinimumSagRadius");
            if (rule.IsPerformTest() && Profile != null)
            {
                Results.Add(CheckMinimumSagRadius(rule));
            }
            #endregion Minimum Sag Radius
            #region Minimum Tangent Length
            rule = category.GetRule("MinimumTangentLength");
            if (rule.IsPerformTest() && Profile != null)
            {
                Results.Add(CheckMinimmumTangentLength(rule));
            }
            #endregion Minimum Tangent Length

            Results = Results.Where(t => t != null).ToList();
        }

        /// <summary>
        /// Flags each tangent whose absolute grade, in percent rounded to two decimals, is below
        /// the rule value. Example: a grade of -0.003 becomes 0.3 %, and with a minimum of 0.5 the
        /// deviation is 100 × (0.5 − 0.3) / 0.5 = 40 %.
        /// </summary>
        public Test CheckMinimumGrade(Rule rule)
        {
            Test temp = new();

            // A profile cleared by the constructor gives null rather than an empty Test.
            if (Profile == null)
            {
                return null;
            }

            // Only tangent entities are measured; this filter is what makes the later casts to
            // ProfileTangent valid.
            IEnumerable<ProfileEntity> Tangents = Profile.Entities.Where(e => e.EntityType == ProfileEntityType.Tangent);
            temp.ElementCategory = ElementCategory.Profile;
            temp.TestName = rule.Name;
            temp.TestDescription = "- " + rule.Description;
            temp.Heading1 = Properties.Resources.TestParameter + rule.Elementart + " s > s-min; s-min = " + rule.Value + rule.Unit;
            temp.Heading2 = Properties.Resources.DetectedDeviation;
            temp.Heading2Colour = "Black";

            // The rule value is converted with the invariant culture, so a decimal point, not a
            // comma, separates the decimals whatever the system locale.
            double MinimumGrade = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

            List<Result> results = new();

            foreach (var item in Tangents)
            {
                // Grade is a slope ratio, so multiplying by 100 gives percent. Rounding happens
                // before Abs, and dropping the sign treats rising and falling tangents alike. A
                // grade of 0.004996 rounds to 0.50 and passes a 0.5 minimum.
                var Grade = Math.Abs(Math.Round(((ProfileTangent)item).Grade * 100, 2));
                if (Grade < MinimumGrade)
                {
                    Result result = new();
                    var deviation = Math.Round(100 * ((MinimumGrade - Grade) / MinimumGrade), 2);
                    result.ID = "ID " + item.EntityId.ToString();
                    // An exception while reading the station or placing highlight points lands in
                    // the catch, which overwrites any station already set with NaN. The result is
                    // still reported with its value and deviation.
                    try
                    {
                        Station station = item.StartStation;
                        result.Station = station.ToString();
                        result.StationValue = item.StartStation;
                        result.SetMinAndMaxPointForProfile(ProfileView, (ProfileTangent)item);
                        // Tangent highlights use only the min and max points, in the Station
                        // category.
                        result.highlightData = new HighlightData(result.MinPoint, result.MaxPoint, HighlightCategory.Station);
                    }
                    catch
                    {
                        result.Station = "NaN";
                        result.StationValue = double.NaN;
                    }
                    result.Difference = Properties.Resources.Deviation + deviation.ToString(CultureInfo.InvariantCulture) + " %";
                    result.Value = "s= " + Math.Round((double)Grade, 2).ToString(CultureInfo.InvariantCulture) + "%";
                    result.GraphicalZoomValue = result.Value;
                    // Shows the required condition, built from the raw rule text and unit rather
                    // than the parsed number.
                    result.GraphicalZoomValue1 = "s > " + rule.Value + rule.Unit;
                    results.Add(result);
                }
            }
            // When no tangent offends, the second heading switches to the no-deviation text in
            // green.
            if (results.Count == 0)
            {
                temp.Heading2 = Properties.Resources.NoDeviation;
                temp.Heading2Colour = "Green";
            }
            // OrderBy is deferred, so the sort runs when Results is enumerated; NaN stations
            // compare lower than any number and come first.
            temp.Results = results.OrderBy(r => r.StationValue);
            return temp;
        }

        /// <summary>
        /// Mirrors CheckMinimumGrade with the comparison reversed. Example: with a maximum of 6, a
        /// grade of -7.5 % gives an absolute value of 7.5 and a deviation of 100 × (7.5 − 6) / 6 =
        /// 25 %.
        /// </summary>
        public Test CheckMaximumGrade(Rule rule)
        {
            Test temp = new();

            if (Profile == null)
            {
                return null;
            }

            IEnumerable<ProfileEntity> Tangents = Profile.Entities.Where(e => e.EntityType == ProfileEntityType.Tangent);
            temp.ElementCategory = ElementCategory.Profile;
            temp.TestName = rule.Name;
            temp.TestDescription = "- " + rule.Description;
            temp.Heading1 = Properties.Resources.TestParameter + rule.Elementart + " s < s-max; s-max = " + rule.Value + rule.Unit;
            temp.Heading2 = Properties.Resources.DetectedDeviation;
            temp.Heading2Colour = "Black";

            double MaximumGrade = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

            List<Result> results = new();

            foreach (var item in Tangents)
            {
                var Grade = Math.Abs(Math.Round(((ProfileTangent)item).Grade * 100, 2));
                // A grade equal to the limit after rounding is not flagged.
                if (Grade > MaximumGrade)
                {
                    Result result = new();
                    var deviation = Math.Round(100 * ((Grade - MaximumGrade) / MaximumGrade), 2);
                    result.ID = "ID " + item.EntityId.ToString();
                    try
                    {
                        Station station = item.StartStation;
                        result.Station = station.ToString();
                        result.StationValue = item.StartStation;
                        result.SetMinAndMaxPointForProfile(ProfileView, (ProfileTangent)item);
                        result.highlightData = new HighlightData(result.MinPoint, result.MaxPoint, HighlightCategory.Station);
                    }
                    catch
                    {
                        result.Station = "NaN";
                        result.StationValue = double.NaN;
                    }
                    result.Difference = Properties.Resources.Deviation + deviation.ToString(CultureInfo.InvariantCulture) + " %";
                    result.Value = "s= " + Math.Round((double)Grade, 2).ToString(CultureInfo.InvariantCulture) + "%";
                    result.GraphicalZoomValue = result.Value;
                    result.GraphicalZoomValue1 = "s < " + rule.Value + rule.Unit;
                    results.Add(result);
                }
            }
            if (results.Count == 0)
            {
                temp.Heading2 = Properties.Resources.NoDeviation;
                temp.Heading2Colour = "Green";
            }
            temp.Results = results.OrderBy(r => r.StationValue);
            return temp;
        }

        /// <summary>
        /// Checks circular crest curves against a minimum radius; sag curves are skipped here and
        /// handled by CheckMinimumSagRadius. Example: with a minimum of 3000, a radius of 2400
        /// gives a deviation of 100 × 600 / 3000 = 20 %.
        /// </summary>
        public Test CheckMinimumCrestRadius(Rule rule)
        {
            Test temp = new();

            if (Profile == null)
            {
                return null;
            }

            // The sequence holds circular entities only, so the foreach cast to ProfileCircular
            // holds; parabolic and other curve types are never examined.
            IEnumerable<ProfileEntity> Tangents = Profile.Entities.Where(e => e.EntityType == ProfileEntityType.Circular);
            temp.ElementCategory = ElementCategory.Profile;
            temp.TestName = rule.Name;
            temp.TestDescription = "- " + rule.Description;
            temp.Heading1 = Properties.Resources.TestParameter + rule.Elementart + " HK > HK-min; HK-min = " + rule.Value + rule.Unit;
            temp.Heading2 = Properties.Resources.DetectedDeviation;
            temp.Heading2Colour = "Black";

            double MinimumRadius = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

            List<Result> results = new();

            foreach (ProfileCircular item in Tangents)
            {
                if (item.CurveType == VerticalCurveType.Crest)
                {
                    // The radius is rounded to two decimals before comparing, so 2999.996 counts
                    // as 3000.00 and passes a 3000 minimum.
                    double ExactRadius = Math.Round(item.Radius, 2);

                    if (ExactRadius < MinimumRadius)
                    {
                        Result result = new();
                        var deviation = Math.Round(100 * ((MinimumRadius - ExactRadius) / MinimumRadius), 2);
                        result.ID = "ID " + item.EntityId.ToString();

                        try
                        {
                            Station station = item.StartStation;
                            result.Station = station.ToString();
                            result.StationValue = item.StartStation;
                            result.SetMinAndMaxPointForProfile(ProfileView, item);
                            double x = 0;
                            double y = 0;
                            // Converts the PVI station and elevation into profile-view drawing
                            // coordinates, which become the third highlight point marking the arc.
                            ProfileView.FindXYAtStationAndElevation(item.PVIStation, item.PVIElevation, ref x, ref y);
                            result.highlightData = new HighlightData(result.MinPoint, result.MaxPoint, new Point3d(x, y, 0), HighlightCategory.Arc);
                        }
                        catch
                        {
                            result.Station = "NaN";
                            result.StationValue = double.NaN;
                        }
                        result.Difference = Properties.Resources.Deviation + deviation.ToString(CultureInfo.InvariantCulture) + " %";
                        result.Value = "HK= " + Math.Round((double)ExactRadius, 2).ToString(CultureInfo.InvariantCulture) + "m";
                        result.GraphicalZoomValue = result.Value;
                        result.GraphicalZoomValue1 = "HK > " + rule.Value + rule.Unit;
                        results.Add(result);
                    }
                }
            }
            if (results.Count == 0)
            {
                temp.Heading2 = Properties.Resources.NoDeviation;
                temp.Heading2Colour = "Green";
            }
            temp.Results = results.OrderBy(r => r.StationValue);
            return temp;
        }

        /// <summary>
        /// Uses the same procedure as the crest check, but keeps only sag curves and labels results
        /// with HW.
        /// </summary>
        public Test CheckMinimumSagRadius(Rule rule)
        {
            Test temp = new();

            if (Profile == null)
            {
                return null;
            }

            IEnumerable<ProfileEntity> Tangents = Profile.Entities.Where(e => e.EntityType == ProfileEntityType.Circular);
            temp.ElementCategory = ElementCategory.Profile;
            temp.TestName = rule.Name;
            temp.TestDescription = "- " + rule.Description;
            temp.Heading1 = Properties.Resources.TestParameter + rule.Elementart + " HW > HW-min; HW-min = " + rule.Value + rule.Unit;
            temp.Heading2 = Properties.Resources.DetectedDeviation;
            temp.Heading2Colour = "Black";

            double MinimumRadius = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

            List<Result> results = new();

            foreach (ProfileCircular item in Tangents)
            {
                if (item.CurveType == VerticalCurveType.Sag)
                {
                    double ExactRadius = Math.Round(item.Radius, 2);

                    // Equal radii pass; only a rounded radius strictly below the minimum is
                    // reported.
                    if (ExactRadius < MinimumRadius)
                    {
                        Result result = new();
                        var deviation = Math.Round(100 * ((MinimumRadius - ExactRadius) / MinimumRadius), 2);
                        result.ID = "ID " + item.EntityId.ToString();

                        try
                        {
                            Station station = item.StartStation;
                            result.Station = station.ToString();
                            result.StationValue = item.StartStation;
                            result.SetMinAndMaxPointForProfile(ProfileView, item);
                            double x = 0;
                            double y = 0;
                            // As in the crest check, the PVI gives the arc's extra highlight
                            // point; if the view lookup fails, the catch leaves no highlight data.
                            ProfileView.FindXYAtStationAndElevation(item.PVIStation, item.PVIElevation, ref x, ref y);
                            result.highlightData = new HighlightData(result.MinPoint, result.MaxPoint, new Point3d(x, y, 0), HighlightCategory.Arc);
                        }
                        catch
                        {
                            result.Station = "NaN";
                            result.StationValue = double.NaN;
                        }
                        result.Difference = Properties.Resources.Deviation + deviation.ToString(CultureInfo.InvariantCulture) + " %";
                        result.Value = "HW= " + Math.Round((double)ExactRadius, 2).ToString(CultureInfo.InvariantCulture) + "m";
                        result.GraphicalZoomValue = result.Value;
                        result.GraphicalZoomValue1 = "HW > " + rule.Value + rule.Unit;
                        results.Add(result);
                    }
                }
            }
            if (results.Count == 0)
            {
                temp.Heading2 = Properties.Resources.NoDeviation;
                temp.Heading2Colour = "Green";
            }
            temp.Results = results.OrderBy(r => r.StationValue);
            return temp;
        }

        /// <summary>
        /// Flags tangents shorter than the minimum length, comparing lengths rounded to two
        /// decimals. Example: with a minimum of 50, a length of 42.5 gives a deviation of 100 × 7.5
        /// / 50 = 15 %.
        /// </summary>
        public Test CheckMinimmumTangentLength(Rule rule)
        {
            Test temp = new();

            if (Profile == null)
            {
                return null;
            }

            IEnumerable<ProfileEntity> Tangents = Profile.Entities.Where(e => e.EntityType == ProfileEntityType.Tangent);
            temp.ElementCategory = ElementCategory.Profile;
            temp.TestName = rule.Name;
            temp.TestDescription = "- " + rule.Description;
            temp.Heading1 = Properties.Resources.TestParameter + rule.Elementart + " T > T-min; T-min = " + rule.Value + rule.Unit;
            temp.Heading2 = Properties.Resources.DetectedDeviation;
            temp.Heading2Colour = "Black";

            double MinimumLength = Convert.ToDouble(rule.Value, CultureInfo.InvariantCulture);

            List<Result> results = new();

            // The foreach casts each entity to ProfileTangent, which the tangent-only filter above
            // allows.
            foreach (ProfileTangent item in Tangents)
            {
                double ExactLength = Math.Round(item.Length, 2);
                // Grade plays no part here; every tangent is measured by length alone, whatever
                // its slope.
                if (ExactLength < MinimumLength)
                {
                    Result result = new();
                    var deviation = Math.Round(100 * ((MinimumLength - ExactLength) / MinimumLength), 2);
                    result.ID = "ID " + item.EntityId.ToString();
                    try
                    {
                        Station station = item.StartStation;
                        result.Station = station.ToString();
                        result.StationValue = item.StartStation;
                        result.SetMinAndMaxPointForProfile(ProfileView, item);
                        result.highlightData = new HighlightData(result.MinPoint, result.MaxPoint, HighlightCategory.Station);
                    }
                    catch
                    {
                        result.Station = "NaN";
                        result.StationValue = double.NaN;
                    }
                    result.Difference = Properties.Resources.Deviation + deviation.ToString(CultureInfo.InvariantCulture) + " %";
                    result.Value = "T= " + Math.Round((double)ExactLength, 2).ToString(CultureInfo.InvariantCulture) + "m";
                    result.GraphicalZoomValue = result.Value;
                    result.GraphicalZoomValue1 = "T > " + rule.Value + rule.Unit;
                    results.Add(result);
                }
            }
            if (results.Count == 0)
            {
                temp.Heading2 = Properties.Resources.NoDeviation;
                temp.Heading2Colour = "Green";
            }
            temp.Results = results.OrderBy(r => r.StationValue);
            return temp;
        }

        #endregion Methods
    }
}
