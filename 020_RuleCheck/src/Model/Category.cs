/*
 * Groups flat rule rows into categories keyed by category name, design speed and rule set name.
 * Each category keeps its group of rules, reports its rule set through its first rule, and can
 * look up a rule by name.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using CsvHelper;
using CsvHelper.Configuration.Attributes;
using CsvHelper.Configuration;
using RuleCheck.Model.Properties;

namespace RuleCheck.Model
{
  public class Category
  {
    [Display(Name = nameof(Resources.DesignSpeed), ResourceType = typeof(Resources))]
    public string DesignSpeed { get; set; }

    public string Name { get; set; }
    /// <summary>
    /// Reads the rule set name from the first rule, so it throws if Rules is empty. Categories
    /// built by GetCategories always hold at least one rule.
    /// </summary>
    public string RulesetName => Rules.First().RuleSetName;
    public IEnumerable<Rule> Rules { get; set; }

    public static IEnumerable<Category> GetCategories(IEnumerable<Rule> rules)
    {
      // The anonymous key compares by value. The same category name and speed appearing in two
      // rule sets therefore gives two separate categories. The query is deferred and regroups on
      // every enumeration.
      return rules.GroupBy(rule => new { rule.CategoryName, rule.DesignSpeed, rule.RuleSetName })
        .Select(grouping => new Category()
        {
          Name = grouping.Key.CategoryName,
          DesignSpeed = grouping.Key.DesignSpeed,
          Rules = grouping,
        });
    }

    public Rule GetRule(string ruleName)
    {
      // Returns null when no rule has that name, and throws when two rules in the category share
      // it.
      return Rules.SingleOrDefault(rule => rule.Name == ruleName);
    }

    public override string ToString()
    {
      return this.Name + ", " + this.DesignSpeed;
    }
  }
}
