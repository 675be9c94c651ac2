using GaebImport.ReportHelper.Model;

namespace GaebImport.Report
{
  internal static class ReporterFactory
  {
    /// <summary>
    /// Chooses the reporter by file extension. The comparison ignores case, so ".HTML" is accepted and any
    /// other extension throws NotSupportedException.
    /// </summary>
    public static AbstractReporter CreateReporter(FileInfo filePath, IEnumerable<GaebProject> _Projects)
    {
      if (string.Equals(filePath.Extension, ".html", StringComparison.OrdinalIgnoreCase))
        return new HtmlReporter(filePath, _Projects);
      else
        throw new NotSupportedException("Filetype not supported");
    }
  }
}
