/*
 * Exposes certificate activation as an online article for the cash desk. GetTransactionInfo
 * declares the single certificate-number field. CheckTransactionInfo validates the entered number
 * against the current receipt, the remote service and the local transaction storage, then fixes
 * the article price to the certificate value. RunTransaction then records an activation entry on
 * the open receipt. Both steps that handle a certificate require the discount library to be
 * initialized. The entries they add live in the receipt's environment through
 * CertificateReceiptUtility, which is how a later duplicate check in the same receipt sees them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorsaLor.Exceptions;
using DorsaLor.Models;
using DorsaLor.Services;
using DorsaLor.Services.Utilities;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals.OnlineArticleServices;
using DorsaLor.Enums;

namespace DorsaLor
{
    public class OnlineCertificateIxteren : IOnlineArticleService
    {
        private const string ServiceId = "ActivateOnlineCertificateIxteren";
        public string ServiceName => "OnlineCertificateIxteren";
        
        /// <summary>
        /// Shared locator instance whose remote service and transaction storage are used by
        /// CheckTransactionInfo.
        /// </summary>
        private readonly IxterenCertificateServiceLocator _serviceLocator = IxterenCertificateServiceLocator.Instance;
        private readonly CashDeskDomainService _cashDeskService = CashDeskDomainService.GetUniqueInstance();

        public OnlineArticleTransactionInfo GetTransactionInfo(string serviceId)
        {
            try
            {
                // Parameter id 0 is the key GetCertificateNumber looks up, so the two must stay in
                // step; the field is optional and editable.
                OnlineArticleTransactionInfo transactionInfo = new OnlineArticleTransactionInfo(serviceId, new List<OnlineArticleTransactionParameter>
                {
                    new OnlineArticleTransactionParameter(0, "Номер сертификата", required: false, enabled: true, isText: null)
                });

                // When the extended parameters carry the last article, its price becomes the
                // default value and its minimum price the default minimum.
                if (transactionInfo.ExtParameters.TryGetValue(ExtParameterKey.LastArticle, out var lastArticle)
                    && lastArticle is Article article)
                {
                    transactionInfo.ExtParameters[ExtParameterKey.DefaultValue] = article.Price;
                    transactionInfo.ExtParameters[ExtParameterKey.DefaultMinValue] = article.MinPrice;
                }

                return transactionInfo;
            }
            catch (Exception ex)
            {
                // Every failure reaches the caller as IxterenServiceException, so the cash desk
                // handles a single exception type.
                throw ToIxterenException(ex);
            }
        }

        public void CheckTransactionInfo(OnlineArticleTransactionInfo transactionInfo)
        {
            // Called outside the try block; the exception it throws is already an
            // IxterenServiceException, so it reaches the caller directly.
            CheckDiscountInitialization();

            try
            {
                var certNumber = GetCertificateNumber(transactionInfo);

                Receipt receipt = _cashDeskService.Slots.CurrentReceipt;
                // With no open receipt there are no entries to compare or record, but the number is
                // still validated.
                IList<CertificateReceiptEntry> receiptEntries = receipt != null && receipt.IsOpen
                    ? CertificateReceiptUtility.GetEntries(receipt)
                    : null;
                // Rejects a number already on this receipt, whatever the type of the earlier
                // entry, validation or activation.
                if (receiptEntries != null && receiptEntries.Any(entry => entry.CertificateNumber == certNumber))
                    throw new IxterenServiceException($"Сертификат [{certNumber}] уже добавлен в чек");

                // The remote validation runs first; a number that the local storage already holds
                // as activated is then rejected.
                var validateInfo = _serviceLocator.RemoteService.ValidateCertificateForActivation(certNumber);
                if (_serviceLocator.TransactionStorage.IsCertificateActivated(certNumber))
                    throw new IxterenServiceException($"Сертификат [{certNumber}] уже активирован");

                // Default value and default minimum both get the certificate value, so the price
                // is pinned to it: a value of 500 gives 500 for both.
                Money value = new Money(validateInfo.Value);
                transactionInfo.ExtParameters[ExtParameterKey.DefaultValue] = value;
                transactionInfo.ExtParameters[ExtParameterKey.DefaultMinValue] = value;

                // The entry is added only after every check has passed, so a failed check leaves
                // the receipt's entries unchanged; with no open receipt nothing is recorded.
                receiptEntries?.Add(new CertificateReceiptEntry { CertificateNumber = certNumber, TransactionType = CertificateTransactionType.Validation });
            }
            catch (Exception ex)
            {
                throw ToIxterenException(ex);
            }
        }

        public OnlineArticleTransactionResult RunTransaction(OnlineArticleTransactionInfo transactionInfo)
        {
            CheckDiscountInitialization();

            // May be null when parameter 0 is missing or has no value; this method makes no remote
            // call and only records the activation entry.
            var certNumber = GetCertificateNumber(transactionInfo);

            Receipt receipt = _cashDeskService.Slots.CurrentReceipt;
            if (receipt != null && receipt.IsOpen)
            {
                CertificateReceiptUtility.GetEntries(receipt).Add(
                    new CertificateReceiptEntry { CertificateNumber = certNumber, TransactionType = CertificateTransactionType.Activation });
            }

            // The result carries the service id constant and the certificate number, with an empty
            // list of strings.
            OnlineArticleTransactionResult transactionResult =
                new OnlineArticleTransactionResult(ServiceId, certNumber, new List<string>());
            return transactionResult;
        }

        /// <summary>
        /// Cancellation is never supported, which matches the empty CancelTransaction below.
        /// </summary>
        public bool IsServiceSupportCancelTransaction(string serviceId)
        {
            return false;
        }

        public void CancelTransaction(OnlineArticleTransactionResult transactionResult) { }

        private static string GetCertificateNumber(OnlineArticleTransactionInfo transactionInfo)
        {
            // Returns null when no parameter has id 0 or when its value is null.
            var certNumParam = transactionInfo.Parameters.FirstOrDefault(param => param.Id == 0);

            return certNumParam?.Value?.ToString();
        }
        
        private static void CheckDiscountInitialization()
        {
            if (!IxterenDiscount.IsInitialized)
                throw new IxterenServiceException("Дисконтная библиотека 'IxterenDiscount' не инициализирована!");
        }

        private static IxterenServiceException ToIxterenException(Exception ex)
        {
            // Keeps an existing IxterenServiceException with its message; any other exception
            // gets the generic text and loses its details.
            return ex is IxterenServiceException ixterenEx ? ixterenEx : new IxterenServiceException("Не удалось проверить сертификат для активации");
        }
    }
}
