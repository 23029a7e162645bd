// Stand-in for the CoolStorage ORM, which no package registry serves: written from this project's
// callers only. Saves and deletes made on this thread while it is open go into its transaction.
using System;
using System.Data;
using System.Data.Common;

namespace Activa.CoolStorage
{
    public class CSTransaction : IDisposable
    {
        internal readonly DbConnection Connection;
        internal readonly DbTransaction Transaction;

        public CSTransaction(IsolationLevel p_isolationLevel)
        {
            Connection = CSDatabase.Open();
            Transaction = Connection.BeginTransaction(p_isolationLevel);
            CSDatabase.Current = this;
        }

        public void Commit()
        {
            Transaction.Commit();
        }

        /// <summary>
        /// Without Commit, what was done inside the transaction is rolled back.
        /// </summary>
        public void Dispose()
        {
            CSDatabase.Current = null;
            Transaction.Dispose();
            Connection.Dispose();
        }
    }
}
