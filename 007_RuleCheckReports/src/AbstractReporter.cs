/*
 * Base for report writers: it holds the ReportContent given at construction, and each subclass
 * writes it out in CreateReport.
 */
using RuleCheck.Model;

namespace RuleCheck.Reports
{
    abstract class AbstractReporter
    {
        public ReportContent Content { get; }

        public AbstractReporter(ReportContent content)
        {
            this.Content = content;
        }

        public abstract void CreateReport();

    }
}
