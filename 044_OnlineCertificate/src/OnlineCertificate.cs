/*
 * Sells online certificates at the cash desk by passing a certificate number to
 * CertificateRemoteService. It takes the remote server path from the current cash profile once, at
 * construction. It asks for a single certificate-number parameter, validates that number remotely
 * to fix the article's price, and then sells it. RunTransaction returns the number as the
 * transaction id, and CancelTransaction reads it back to cancel the sale. DecorateInvoke wraps
 * every remote call, so a false result or any exception reaches the caller as MPCashDeskException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.CashDesk.Globals.OnlineArticleServices;

namespace OnlineCertificate
{
    public class OnlineCertificate : IOnlineArticleService
    {
        /// <summary>
        /// Remote operation run by DecorateInvoke; returning false means the operation failed.
        /// </summary>
        private delegate bool Function();

        /// <summary>
        /// Идентификатор данного сервиса
        /// </summary>
        private const string ServiceId = "ActivateOnlineCertificate";
        /// <summary>
        /// Номер сертификата
        /// </summary>
        private const int CertificateKeyParamId = 0;

        private readonly CertificateRemoteService _certificateRemoteService;

        public string ServiceName { get { return "OnlineCertificate"; } }

        /// <summary>
        /// Конструктор
        /// </summary>
        public OnlineCertificate()
        {
            // An empty path is not rejected here; the remote service rejects it on the first
            // request.
            var certificateServerPath = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.Parameters.
                GetStringParameter(QuaneRen.MP2003.Globals.CashDesk.CashSPvg.WEXServerPath);
            _certificateRemoteService = new CertificateRemoteService(certificateServerPath);
        }

        public OnlineArticleTransactionInfo GetTransactionInfo(string serviceId)
        {
            var parameters = new List<OnlineArticleTransactionParameter>
                {
                    new OnlineArticleTransactionParameter(CertificateKeyParamId, "Номер сертификата", false, true)
                };

            var info = new OnlineArticleTransactionInfo(serviceId, parameters);

            object val;
            // The parameter id 0 is cast to an extended-parameter key; if an Article is stored
            // under it, its prices are copied into the price entries.
            if (info.ExtParameters.TryGetValue((ExtParameterKey)CertificateKeyParamId, out val))
            {
                var article = val as Article;

                if (article != null)
                {
                    info.ExtParameters[ExtParameterKey.Price] = article.Price;
                    info.ExtParameters[ExtParameterKey.MaxPrice] = article.MinPrice;
                }
            }

            return info;
        }

        public void CheckTransactionInfo(OnlineArticleTransactionInfo transactionInfo)
        {
            DecorateInvoke(() =>
            {
                var key = GetCertificateKey(transactionInfo);

                int price;
                if (_certificateRemoteService.ValidateCertificate(key, out price))
                {
                    // Price and MaxPrice get the same value, which fixes the article at the
                    // server's amount; for example, a Result of 500 sets both to Money(500).
                    var priceMoney = new Money(price);
                    transactionInfo.ExtParameters[ExtParameterKey.Price] = priceMoney;
                    transactionInfo.ExtParameters[ExtParameterKey.MaxPrice] = priceMoney;

                    return true;
                }

                return false;

            }, new MPCashDeskException("Не удалось произвести валидацию сертификата"));
        }

        public OnlineArticleTransactionResult RunTransaction(OnlineArticleTransactionInfo transactionInfo)
        {
            // A missing key gives null here; the remote service then throws ArgumentException
            // inside DecorateInvoke, which becomes "Не удалось произвести оплату сертификата.
            // Некорректный номер сертификата".
            var key = GetCertificateKey(transactionInfo);
            DecorateInvoke(() => _certificateRemoteService.SaleCertificate(key), 
                new MPCashDeskException("Не удалось произвести оплату сертификата"));

            // The certificate key is used as the transaction id, which is what CancelTransaction
            // later sends for cancellation.
            return new OnlineArticleTransactionResult(ServiceId, key, new List<string>());
        }

        public bool IsServiceSupportCancelTransaction(string serviceId)
        {
            return true;
        }

        public void CancelTransaction(OnlineArticleTransactionResult transactionResult)
        {
            var key = transactionResult.TransactionId;
            DecorateInvoke(()=>_certificateRemoteService.CancelSaleCertificate(key), 
                new MPCashDeskException("Не удалось произвести отмену оплаты сертификата"));
        }

        /// <summary>
        /// Получение номера сертификата из информации о транзакции
        /// </summary>
        /// <param name="transactionInfo">Информация о транзакции</param>
        /// <returns>Номер сертификата</returns>
        private string GetCertificateKey(OnlineArticleTransactionInfo transactionInfo)
        {
            // Takes the first parameter with id 0; returns null if there is none or its value is
            // null.
            var certificateKeyParam = transactionInfo.Parameters.
                FirstOrDefault(param => param.Id == CertificateKeyParamId);

            if (certificateKeyParam == null)
                return null;

            var value = certificateKeyParam.Value;
            return value == null ? null : value.ToString();
        }

        private void DecorateInvoke(Function methodAction, MPCashDeskException onFailureException)
        {
            try
            {
                // The exception thrown here is caught just below and rethrown unchanged because it
                // is an MPCashDeskException.
                if (!methodAction.Invoke())
                {
                    throw onFailureException;
                }
            }
             catch (Exception e)
            {
                // Cash desk exceptions, including the prepared failure exception, pass through
                // with their own message.
                if (e is MPCashDeskException)
                {
                    throw;
                }

                // Any other exception keeps only its message, appended after the prepared failure
                // text.
                throw new MPCashDeskException(onFailureException.Message + ". " + e.Message);
            }
        }
    }
}
