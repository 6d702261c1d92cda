using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.DatabaseServices
{
    /// <summary>
    /// Runs code in a transaction of the working database.
    /// </summary>
    public static class TransactionHelper
    {
        /// <summary>
        /// Throws unless a transaction of the working database is open.
        /// </summary>
        public static void Check(string callerName)
        {
            if (HostApplicationServices.WorkingDatabase?.TransactionManager.TopTransaction == null)
                throw new InvalidOperationException($"{callerName} must be called inside a transaction.");
        }

        /// <summary>
        /// Runs the function in the open transaction of the working database, or in a new one that is committed.
        /// </summary>
        public static TResult Wrap<TResult>(Func<Transaction, TResult> func) => HostApplicationServices.WorkingDatabase.Wrap(func);

        public static void Wrap(Action<Transaction> action) => HostApplicationServices.WorkingDatabase.Wrap(action);
    }
}
