/*
 * Uploads locally stored certificate transactions to the remote service and marks the accepted
 * ones as synced. Start creates a timer whose callback fetches unsynced rows from storage and
 * passes them to the public SynchronizeTransactions, which can also be called directly. A lock
 * keeps two uploads from running at the same time. Stop disposes the timer so that a later Start
 * can create a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DorsaLor.Models;
using DorsaLor.Services.Storage;
using DorsaLor.Services.Utilities;

namespace DorsaLor.Services.Remote
{
    /// <summary>
    /// Синхронизация транзакций по работе с подарочными сертификатами с внешним сервисом
    /// </summary>
    internal class CertificateTransactionSynchronizer
    {
        /// <summary>
        /// ToRangedMilliseconds clamps the interval to between 1 and 99999 seconds.
        /// </summary>
        private const int MinSyncIntervalSeconds = 1;
        private const int DefaultSyncIntervalSeconds = 60;
        private const int MaxSyncIntervalSeconds = 99999;

        private readonly CertificateRemoteService _remoteService;
        private readonly ICertificateTransactionStorage _transactionStorage;

        private readonly int _syncIntervalSeconds;
        private Timer _syncTimer;

        /// <summary>
        /// Serializes uploads, so a timer callback that overlaps a slow upload, or a direct call,
        /// waits instead of sending at the same time.
        /// </summary>
        private readonly object _syncLock = new object();

        public CertificateTransactionSynchronizer(CertificateRemoteService remoteService,
            ICertificateTransactionStorage transactionStorage, int syncIntervalSeconds = DefaultSyncIntervalSeconds)
        {
            _remoteService = remoteService;
            _transactionStorage = transactionStorage;
            _syncIntervalSeconds = syncIntervalSeconds;
        }

        /// <summary>
        /// Запускает синхронизацию
        /// </summary>
        public void Start()
        {
            // A second Start while the timer runs is a no-op.
            if (_syncTimer != null)
                return;

            var syncInterval = ToRangedMilliseconds(_syncIntervalSeconds);
            // The due time equals the period, so the first upload runs one interval after Start,
            // not at once.
            _syncTimer = new Timer(SynchronizeTransactions, null, syncInterval, syncInterval);
        }

        /// <summary>
        /// Останавливает синхронизацию
        /// </summary>
        public void Stop()
        {
            if (_syncTimer == null)
                return;

            // A callback that is already running when the timer is disposed still runs to
            // completion.
            _syncTimer.Dispose();
            _syncTimer = null;
        }
        
        /// <summary>
        /// Выполняет синхронизацию указанных транзакций
        /// </summary>
        /// <param name="transactions">Транзакции</param>
        /// <returns>Синхронизированные транзакции</returns>
        public IList<CertificateTransaction> SynchronizeTransactions(IList<CertificateTransaction> transactions)
        {
            // Null or empty input returns an empty list without contacting the service.
            if (transactions != null && transactions.Count > 0)
            {
                lock (_syncLock)
                {
                    var syncResponse = _remoteService.SynchronizeCertificateTransactions(transactions);

                    // Saved ids and duplicate ids both count as synced. Ids reported in Errors, or
                    // missing from the response, keep SYNCSTATE 0 and are picked up again on a
                    // later tick.
                    var syncedTransactions = transactions
                        .Where(transaction =>
                            syncResponse.Saved.Contains(transaction.SystemId) ||
                            syncResponse.Duplicates.Contains(transaction.SystemId))
                        .ToList();

                    var syncedTransactionIds = syncedTransactions
                        .Select(certTransaction => certTransaction.SystemId)
                        .ToList();

                    // Storage is updated before the objects are flagged, so if the update throws,
                    // the in-memory objects keep SyncState false and the exception propagates.
                    _transactionStorage.SyncTransactions(syncedTransactionIds);

                    foreach (var syncedTransaction in syncedTransactions)
                        syncedTransaction.SyncState = true;

                    WriteErrorsIfNeed(syncResponse.Errors);

                    return syncedTransactions;
                }
            }

            return new List<CertificateTransaction>();
        }

        #region Вспомогательные методы

        private void SynchronizeTransactions(object parameter)
        {
            try
            {
                // Exceptions are caught and logged because an exception escaping a timer callback
                // would end the process.
                SynchronizeTransactions(_transactionStorage.GetUnsyncedTransactions());
            }
            catch (Exception ex)
            {
                IxterenLogger.WriteExceptionInfo("При попытке синхронизации пакета транзакций возникла ошибка", ex);
            }
        }

        private static int ToRangedMilliseconds(int seconds)
        {
            // For example, 0 becomes 1 and gives 1000 ms, while 120000 becomes 99999 and gives
            // 99999000 ms, which still fits in an int.
            if (seconds < MinSyncIntervalSeconds)
                seconds = MinSyncIntervalSeconds;
            else if (seconds > MaxSyncIntervalSeconds)
                seconds = MaxSyncIntervalSeconds;

            return seconds * 1000;
        }

        private static void WriteErrorsIfNeed(Dictionary<Guid, string> errors)
        {
            if (errors != null && errors.Count > 0)
            {
                foreach (var error in errors)
                {
                    IxterenLogger.WriteError($"При попытке синхронизации транзакции '{error.Key}' возникла ошибка", error.Value);
                }
            }
        }

        #endregion
    }
}
