/*
 * Ties a checked rule to an ID. The two subclasses add nothing of their own and only mark whether
 * that rule passed or failed.
 */
namespace RuleCheck.Model
{
  public abstract class CheckResult
  {
    public Rule CheckedRule { get; }

    public string ID { get; set; }

    public CheckResult(Rule checkedRule)
    {
      CheckedRule = checkedRule;
    }
  }

  public class SuccessResult : CheckResult
  {
    public SuccessResult(Rule checkedRule) : base(checkedRule)
    {
    }
  }

  public class FailResult : CheckResult
  {
    public FailResult(Rule checkedRule) : base(checkedRule)
    {
    }
  }
}
