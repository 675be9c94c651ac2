/*
 * Carries everything a report needs: the save path, the results of each test group, the names of
 * the checked objects, the user's guideline, category and speed choices, and three rule
 * collections kept alongside the three result lists.
 */
using System.Collections.Generic;

namespace RuleCheck.Model
{
    public class ReportContent
    {
        public string PathToSave { get; set; }
        /// <summary>
        /// Each result list holds Test objects, and each of those carries its own Result rows.
        /// </summary>
        public IEnumerable<Test> AllAlignmentResults { get; set; }
        public IEnumerable<Test> AllProfileResults { get; set; }
        public IEnumerable<Test> AllCrosssSectionResults { get; set; }
        public string AlignmentName { get; set; }
        public string AlignmentLeftName { get; set; }
        public string AlignmentRightName { get; set; }
        public string ProfileName { get; set; }
        public string CorridorName { get; set; }
        public string SelectedGuideLine { get; set; }
        public string SelectedCategory { get; set; }
        public string SelectedDesignSpeed { get; set; }
        public IEnumerable<RuleCheck.Model.Rule> AchseRuleSet { get; set; }
        public IEnumerable<RuleCheck.Model.Rule> GradientenRuleSet { get; set; }
        public IEnumerable<RuleCheck.Model.Rule> QuerschnittsRuleSet { get; set; }
    }
}
