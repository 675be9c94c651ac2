/*
 * Queues AutoCAD's EXTRAPOLATESURFACE command on the active drawing as soon as an
 * ExecuteSurfaceExpand object is constructed.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

using System.Runtime.CompilerServices;

using AutoCAD.Extensions.DatabaseServices;

using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace ExpandSurface
{
    public class ExecuteSurfaceExpand
    {
        public ExecuteSurfaceExpand()
        {
            // Targets whichever drawing is active when the object is created.
            var doc = AcApp.DocumentManager.MdiActiveDocument;
            var db = doc.Database;

            // The trailing newline acts as Enter so the command starts, and the arguments activate
            // the document without echoing the command text.
            TransactionHelper.Wrap(ta => doc.SendStringToExecute("EXTRAPOLATESURFACE\n", true, false, false), false, false, false);
        }
    }
}
