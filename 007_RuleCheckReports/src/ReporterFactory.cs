/*
 * Chooses a reporter from the output path's extension. Only ".html", matched exactly and
 * case-sensitively, yields one, and any other extension throws NotSupportedException.
 */
using System;
using System.IO;
using RuleCheck.Model;

namespace RuleCheck.Reports
{
    static class ReporterFactory
    {
        public static AbstractReporter CreateReporter(ReportContent content)
        {
            string fileExtension = Path.GetExtension(content.PathToSave);

            return fileExtension switch
            {
                ".html" => new HtmlReporter(content),
                _ => throw new NotSupportedException("Filetype not supported")
            };
        }

    }
}
