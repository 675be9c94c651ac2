/*
 * Base for report writers: the constructor stores a target file and a project sequence, and each
 * subclass implements CreateReport to produce output from those two properties.
 */
using System.Collections.Generic;
using System.IO;
using GaebImport.ReportHelper.Model;

namespace GaebImport.Report
{
    internal abstract class AbstractReporter

    {
        public AbstractReporter(FileInfo filePath, IEnumerable<GaebProject> _projects)
        {
            ReportPath = filePath;
            Projects = _projects;
        }

        public FileInfo ReportPath
        {
            get;
            set;
        } = null!;

        public IEnumerable<GaebProject> Projects
        {
            get;
            set;
        } = null!;

        /// <summary>
        /// Both properties are settable, so callers may replace them before this runs.
        /// </summary>
        public abstract void CreateReport();
    }
}
