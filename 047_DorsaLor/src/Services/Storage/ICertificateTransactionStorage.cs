/*
 * Describes storage for certificate transactions: recording new ones, listing unsynced ones,
 * checking whether a certificate number was activated, fetching a receipt's transactions
 * optionally filtered by type, and syncing them by id.
 */
using DorsaLor.Constants;
using DorsaLor.Enums;
using DorsaLor.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorsaLor.Services.Storage;

internal interface ICertificateTransactionStorage
{
    IList<CertificateTransaction> GetUnsyncedTransactions();
    bool IsCertificateActivated(string certificateNumber);
    IList<CertificateTransaction> GetReceiptTransactions(
        ReceiptEntity receipt,
        CertificateTransactionType transactionType = CertificateTransactionType.Any
        );
    bool AddTransaction(CertificateTransaction transaction);
    bool SyncTransactions(IList<Guid> transactionIds);
}
