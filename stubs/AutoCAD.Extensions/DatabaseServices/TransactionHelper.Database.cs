// Stand-in for the TransactionHelper.Wrap forms that name the database, or only whether an exception
// is written to the command line.
using System.Diagnostics;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace AutoCAD.Extensions.DatabaseServices
{
    public static partial class TransactionHelper
    {
        /// <summary>As Wrap(func): the function's value, or the default (and the exception on the command line) when it throws.</summary>
        public static T Wrap<T>(this Database db, Func<Transaction, T> func) => Run(db, AcApp.DocumentManager.GetDocument(db), func, true, false);

        /// <summary>Runs the function in a transaction on the database and commits it; an exception aborts it and is thrown on.</summary>
        internal static T InTransaction<T>(Database db, Func<Transaction, T> func)
        {
            using var ta = db.TransactionManager.StartTransaction();
            var result = func(ta);
            ta.Commit();
            return result;
        }

        public static void Wrap(Action<Transaction> action, bool printException) => Wrap(action, printException, false);

        /// <summary>Runs the action in a top transaction of this database, as Wrap does on the active document's.</summary>
        public static void Wrap(this Database db, Action<Transaction> action, bool printException = true, bool debugThis = false) =>
            Run<object>(db, AcApp.DocumentManager.MdiActiveDocument, ta => { action(ta); return null; }, printException, debugThis);

        /// <summary>
        /// Runs the function in a top transaction of the database and commits it. When it throws, the
        /// transaction is aborted and the default returned; the exception is then written to the document's
        /// command line where printException is set, and breaks into an attached debugger where debugThis is.
        /// </summary>
        private static T Run<T>(Database db, Document doc, Func<Transaction, T> func, bool printException, bool debugThis)
        {
            using var ta = db.TransactionManager.StartTransaction();
            try
            {
                var result = func(ta);
                ta.Commit();
                return result;
            }
            catch (Exception e)
            {
                ta.Abort();
                if (printException)
                    doc?.Editor.WriteMessage("\n" + HostCommandLine.Describe(e) + "\n");
                if (debugThis && Debugger.IsAttached)
                    Debugger.Break();
                return default;
            }
        }
    }
}
