/*
 * Scope around a database transaction. It starts a transaction only if none is open and ends only
 * the one it started, so nested scopes join the outer transaction. Commit ends that transaction
 * with true; Dispose ends it with false if the database still reports it open, so a using block
 * left without Commit ends it with false.
 */
using System;

using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    public sealed class TransactionContext : IDisposable
    {
        private IMPDataBase dataBase;
        private bool transStartedByMe;
        private bool isDisposed;

        public TransactionContext(IMPDataBase dataBase)
        {
            this.dataBase = dataBase;
            if (!dataBase.InTransaction())
            {
                dataBase.BeginTransaction();
                transStartedByMe = true;
            }
        }

        public void Commit()
        {
            CheckDisposed();

            if (transStartedByMe && dataBase.InTransaction())
                dataBase.EndTransaction(true);
        }

        public void Dispose()
        {
            // A second Dispose throws ObjectDisposedException, and so does a Commit made after
            // Dispose.
            CheckDisposed();

            isDisposed = true;
            if (transStartedByMe && dataBase.InTransaction())
                dataBase.EndTransaction(false);
        }

        private void CheckDisposed()
        {
            if (isDisposed)
                throw new ObjectDisposedException("TransactionContext has been disposed");
        }
    }
}
