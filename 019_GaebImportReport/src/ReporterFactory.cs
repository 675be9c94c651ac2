using GaebImport.ReportHelper.Model;

namespace GaebImport.Report
{
  internal static class ReporterFactory
  {
    /// <summary>
    /// Chooses the reporter by file extension. The comparison is case-sensitive, so ".HTML" or any
    /// other extension throws NotSupportedException.
    /// </summary>
    public static AbstractReporter CreateReporter(FileInfo filePath, IEnumerable<GaebProject> _Projects)
    {
      if (filePath.Extension == ".html") 
        return new HtmlReporter(filePath, _Projects);
      else
        throw new NotSupportedException("Filetype not supported");
    }
  }
}
