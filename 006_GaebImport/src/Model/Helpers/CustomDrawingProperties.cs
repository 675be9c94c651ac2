/*
 * Reads and writes custom summary properties of the active AutoCAD document's database; writes go
 * through a DatabaseSummaryInfoBuilder, and the rebuilt summary info then replaces the database's
 * own.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;

namespace GaebImport.Model.Helpers
{
  public static class CustomDrawingProperties
  {
    public const string PropertyName = "ConstructionPhases";

    public static string GetCustomProperty(string key)
    {
      Database db = Application.DocumentManager.MdiActiveDocument.Database;
      var builder = new DatabaseSummaryInfoBuilder(db.SummaryInfo);
      return (string)builder.CustomPropertyTable[key];
    }

    public static void SetCustomProperty(string key, string value)
    {
      var db = Application.DocumentManager.MdiActiveDocument.Database;
      var summaryInfoBuilder = new DatabaseSummaryInfoBuilder(db.SummaryInfo);
      var customProps = summaryInfoBuilder.CustomPropertyTable;
      // IDictionary.Add throws for a key that already exists, so an existing entry is overwritten
      // instead.
      if (customProps.Contains(key))
        customProps[key] = value;
      else
        customProps.Add(key, value);
      // The builder holds its own table; without this assignment the edit never reaches the
      // database.
      db.SummaryInfo = summaryInfoBuilder.ToDatabaseSummaryInfo();
    }

    public static Dictionary<string, string> GetCustomProperties()
    {
      var db = Application.DocumentManager.MdiActiveDocument.Database;
      var result = new Dictionary<string, string>();
      var iter = db.SummaryInfo.CustomProperties;
      while (iter.MoveNext())
      {
        var entry = iter.Entry;
        // Dictionary.Add throws if a key comes up twice, and a non-string value makes the cast
        // throw.
        result.Add((string)entry.Key, (string)entry.Value);
      }
      return result;
    }
  }
}
