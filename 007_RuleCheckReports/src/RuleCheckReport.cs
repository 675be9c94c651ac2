/*
 * Public entry point: it picks a reporter for the content's output path and writes the report
 * immediately.
 */
using RuleCheck.Model;

namespace RuleCheck.Reports
{
    public class RuleCheckReport
    {
        public void CreateReport(ReportContent content)
        {
            AbstractReporter reporter = ReporterFactory.CreateReporter(content);
            reporter.CreateReport();
        }

    }
}
