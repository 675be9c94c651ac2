// Stand-in for AutoCAD.Extensions.DatabaseServices.TransactionHelper: runs an action in a top transaction
// on the active document's database, commits it, and aborts it on an exception.
using Autodesk.AutoCAD.DatabaseServices;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace AutoCAD.Extensions.DatabaseServices
{
    public static partial class TransactionHelper
    {
        public static void Wrap(Action<Transaction> action) => Wrap(action, true, false, false);

        public static void Wrap(Action<Transaction> action, bool printException, bool debugThis, bool lockDocument = false) =>
            Wrap<object>(ta => { action(ta); return null; }, printException, debugThis, lockDocument);

        public static T Wrap<T>(Func<Transaction, T> func) => Wrap(func, true, false, false);

        /// <summary>
        /// Returns the function's value, or the default when it throws; the exception is then written to
        /// the command line where printException is set, and breaks into an attached debugger where debugThis is.
        /// </summary>
        public static T Wrap<T>(Func<Transaction, T> func, bool printException, bool debugThis, bool lockDocument = false)
        {
            var doc = AcApp.DocumentManager.MdiActiveDocument;
            var db = doc?.Database ?? HostApplicationServices.WorkingDatabase;
            using var docLock = lockDocument ? doc?.LockDocument() : null;
            return Run(db, doc, func, printException, debugThis);
        }
    }
}
