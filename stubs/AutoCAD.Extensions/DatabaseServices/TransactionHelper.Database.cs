// Stand-in for AutoCAD.Extensions.DatabaseServices.TransactionHelper: the forms that name the database to
// run the transaction on.
using Autodesk.AutoCAD.DatabaseServices;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace AutoCAD.Extensions.DatabaseServices
{
    public static partial class TransactionHelper
    {
        public static void Wrap(Database db, Action<Transaction> action) => db.Wrap<object>(ta => { action(ta); return null; });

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
    }
}
