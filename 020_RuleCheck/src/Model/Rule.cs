/*
 * Maps one CSV row, read by CsvHelper using the header names given in the attributes. The
 * predicates sort a rule by its Value and ElementCategory. They lowercase both sides and compare
 * against the English and German markers in Ruleset, so either language in any case matches.
 */
namespace RuleCheck.Model;

public class Rule
{
  [CsvHelper.Configuration.Attributes.Name("RuleName")]
  public string Name { get; set; }

  [CsvHelper.Configuration.Attributes.Name("RuleSetName")]
  public string RuleSetName { get; set; }

  [CsvHelper.Configuration.Attributes.Name("DesignSpeed")]
  public string DesignSpeed { get; set; }

  [CsvHelper.Configuration.Attributes.Name("StreetCategory")]
  public string CategoryName { get; set; }

  [CsvHelper.Configuration.Attributes.Name("Value")]
  public string Value { get; set; }

  [CsvHelper.Configuration.Attributes.Name("Description")]
  public string Description { get; set; }

  [CsvHelper.Configuration.Attributes.Name("ElementType")]
  public string Elementart { get; set; }

  [CsvHelper.Configuration.Attributes.Name("Parameter")]
  public string Parameter { get; set; }

  [CsvHelper.Configuration.Attributes.Name("Unit")]
  public string Unit { get; set; }

  [CsvHelper.Configuration.Attributes.Name("ElementCategory")]
  public string ElementCategory { get; set; }

  /// <summary>
  /// Value must be non-null, because ToLower runs before the IsNullOrEmpty check. An empty string
  /// gets past the comparisons and returns false. For example, "NICHT DEFINIERT" lowers to "nicht
  /// definiert" and returns false, while "2.5" returns true.
  /// </summary>
  public bool IsPerformTest()
  {
    if (Value.ToLower() == Ruleset.NotDefined.ToLower() ||
        Value.ToLower() == Ruleset.NotDefined_de.ToLower() ||
        string.IsNullOrEmpty(Value))
    {
      return false;
    }
    return true;
  }

  /// <summary>
  /// ElementCategory must be non-null. "ACHSE", "alignment" and "Alignment" all return true.
  /// </summary>
  public bool IsAlignmentTest()
  {
    if (this.ElementCategory.ToLower() == Ruleset.Alignment.ToLower() ||
       this.ElementCategory.ToLower() == Ruleset.Alignment_de.ToLower())
    {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Matches "profile" or "gradiente" in any case.
  /// </summary>
  public bool IsProfileTest()
  {
    if (this.ElementCategory.ToLower() == Ruleset.Profile.ToLower() ||
     this.ElementCategory.ToLower() == Ruleset.Profile_de.ToLower())
    {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Matches "corridor" or "querschnitt" in any case.
  /// </summary>
  public bool IsCorridorTest()
  {
    if (this.ElementCategory.ToLower() == Ruleset.Corridor.ToLower() ||
     this.ElementCategory.ToLower() == Ruleset.Corridor_de.ToLower())
    {
      return true;
    }
    return false;
  }

  public override string ToString()
  {
    return Name;
  }
}
