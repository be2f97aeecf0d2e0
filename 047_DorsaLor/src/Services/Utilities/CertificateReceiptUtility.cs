/*
 * Keeps the certificate entries of a receipt in the receipt's environment under one key, so every
 * caller that fetches them for the same receipt shares and changes the same list.
 */
using System;
using System.Collections.Generic;
using DorsaLor.Constants;
using DorsaLor.Models;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;

namespace DorsaLor.Services.Utilities
{
    internal static class CertificateReceiptUtility
    {
        /// <summary>
        /// Получить записи о сертификате из чека
        /// </summary>
        /// <param name="receipt">Текущий чек</param>
        public static IList<CertificateReceiptEntry> GetEntries(Receipt receipt)
        {
            // A null receipt throws ArgumentNullException instead of returning an empty list.
            if (receipt != null)
            {
                var receiptEnvironment = receipt.ReceiptEnvironment;
                // The stored list is returned itself, so entries added by callers change the
                // receipt's state directly.
                if (receiptEnvironment.TryGetValue(IxterenConstants.ReceiptEntriesKey, out var value)
                    && value is List<CertificateReceiptEntry> list)
                {
                    return list;
                }

                // The first access creates and stores an empty list, which later calls then
                // return.
                var newList = new List<CertificateReceiptEntry>();
                receiptEnvironment.Add(IxterenConstants.ReceiptEntriesKey, newList);
                return newList;
            }

            throw new ArgumentNullException(nameof(receipt));
        }

        /// <summary>
        /// Очищает записи о сертификате из чека
        /// </summary>
        /// <param name="receipt">Текущий чек</param>
        public static bool ClearEntries(Receipt receipt)
        {
            if (receipt != null)
            {
                // Returns the result of removing the key, so the result is false when no entries
                // were stored; the next GetEntries then starts a new list.
                return receipt.ReceiptEnvironment.Remove(IxterenConstants.ReceiptEntriesKey);
            }

            throw new ArgumentNullException(nameof(receipt));
        }
    }
}
