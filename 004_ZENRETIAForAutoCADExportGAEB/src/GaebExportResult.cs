/*
 * Outcome of one export: a success flag, the written file or the caught exception, and pairs
 * linking drawing object ids to exported item ids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZENRETIA.ForAutoCAD.Export.GAEB
{
    public class GaebExportResult
    {
        public Exception Exception { get; set; }
        public FileInfo ExportedFile { get; set; }
        public bool ExportSuccessful { get; set; }

        public ICollection<KeyValuePair<ObjectId, string>> GaebMappings { get; set; }
    }
}
