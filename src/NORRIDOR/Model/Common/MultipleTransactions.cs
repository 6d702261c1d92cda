using Autodesk.AutoCAD.DatabaseServices;

namespace NORRIDOR.Model.Common
{
    public static class MultipleTransactions
    {
        /// <summary>
        /// Runs the action in a transaction of the working database and commits it.
        /// </summary>
        public static void PerformTransaction(Action<Transaction> action)
        {
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                action(ta);
                ta.Commit();
            }
        }
    }
}
