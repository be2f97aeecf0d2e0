/*
 * Serializable record that pairs a certificate number with a transaction type and an optional
 * transaction id.
 */
using System;
using DorsaLor.Enums;

namespace DorsaLor.Models
{
    [Serializable]
    internal class CertificateReceiptEntry
    {
        public string CertificateNumber { get; set; }

        public CertificateTransactionType TransactionType { get; set; }

        public Guid? TransactionId { get; set; }
    }
}
