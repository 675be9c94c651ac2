/*
 * Holds the English and German marker strings that Rule compares against. It also builds the rule
 * set, category, rule hierarchy from flat rules by grouping the categories Category produces.
 */
using System.Collections.Generic;
using System.Linq;

namespace RuleCheck.Model;

public class Ruleset
{
  public const string NotDefined = "Not Defined";
  public const string Alignment = "Alignment";
  public const string Profile = "Profile";
  public const string Corridor = "Corridor";

  public const string NotDefined_de = "nicht definiert";
  public const string Alignment_de = "Achse";
  public const string Profile_de = "Gradiente";
  public const string Corridor_de = "Querschnitt";

  public IEnumerable<Category> Categories { get; set; }
  public string Name { get; set; }

  public static IEnumerable<Ruleset> GetRulesets(IEnumerable<Rule> rules)
  {
    // Categories are already split by rule set name, so each one lands in exactly one rule set.
    // The query is lazy and reruns both groupings whenever it is enumerated.
    return Category.GetCategories(rules).GroupBy(category => category.RulesetName)
      .Select(grouping => new Ruleset()
      {
        Name = grouping.Key,
        Categories = grouping,
      });
  }

  public override string ToString()
  {
    return Name;
  }
}
