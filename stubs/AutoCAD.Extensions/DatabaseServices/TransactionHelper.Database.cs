// Stand-in for the TransactionHelper.Wrap forms that name the database, or only whether an exception
// is written to the command line.
using System.Diagnostics;
using Autodesk.AutoCAD.DatabaseServices;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace AutoCAD.Extensions.DatabaseServices
{
    public static partial class TransactionHelper
    {
        /// <summary>As Wrap(func): the function's value, or the default (and the exception on the command line) when it throws.</summary>
        public static T Wrap<T>(this Database db, Func<Transaction, T> func)
        {
            try
            {
                return InTransaction(db, func);
            }
            catch (Exception e)
            {
                AcApp.DocumentManager.GetDocument(db)?.Editor.WriteMessage("\n" + Autodesk.AutoCAD.ApplicationServices.HostCommandLine.Describe(e) + "\n");
                return default;
            }
        }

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
        public static void Wrap(this Database db, Action<Transaction> action, bool printException = true, bool debugThis = false)
        {
            using var ta = db.TransactionManager.StartTransaction();
            try
            {
                action(ta);
                ta.Commit();
            }
            catch (Exception e)
            {
                ta.Abort();
                if (printException)
                    AcApp.DocumentManager.MdiActiveDocument?.Editor.WriteMessage("\n" + Autodesk.AutoCAD.ApplicationServices.HostCommandLine.Describe(e) + "\n");
                if (debugThis && Debugger.IsAttached)
                    Debugger.Break();
            }
        }
    }
}
