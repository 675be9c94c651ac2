/*
 * Represents a named test with its description, headings and heading colour, plus the Result rows
 * it produced. Disposing it disposes each row.
 */
using System;
using System.Collections.Generic;

namespace RuleCheck.Model;

public class Test : IDisposable
{
  public ElementCategory ElementCategory { get; set; }
  public string TestName { get; set; }
  public string TestDescription { get; set; }
  public string Heading1 { get; set; }
  public string Heading2 { get; set; }
  public string Heading2Colour { get; set; }

  public IEnumerable<Result> Results { get; set; }

  public Test()
  {
    Results = new List<Result>();
  }

  public void Dispose()
  {
    // Null rows are skipped. Results itself must not be null, which the constructor ensures until
    // it is reassigned.
    foreach (var result in Results)
    {
      if (result != null) result.Dispose();
    }
  }
}
