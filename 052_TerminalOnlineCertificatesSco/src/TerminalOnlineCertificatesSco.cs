/*
 * Pays receipts from online certificates kept on an HTTP server that answers in XML. Open stores
 * the network port. Each server call builds a base address from that port's IP and number, sends a
 * GET with the profile timeout and reads named XML elements from the reply. ExecuteTransaction is
 * the entry point: a payment waits until VirtualPort delivers a scanned certificate key, checks
 * the balance, records the payment and returns the server's payment id as ACode and the key as
 * RCode. Annulments and cancellations later read those two fields back to look up, negate or
 * delete the stored payment. Stop interrupts the wait, and Init supplies the currency id that
 * every transaction is checked against.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Globals.CashDesk;

namespace TerminalOnlineCertificatesSco
{
    /// <summary>
    /// Класс оплаты терминала оплаты по сертификатам
    /// </summary>
    public class TerminalOnlineCertificatesSco : IBankTerminal, IDevice
    {
        /// <summary>
        /// Параметры
        /// </summary>
        protected enum SettingsParameter
        {
            /// <summary>
            /// Название Банка
            /// </summary>
            BankName = 1,

            /// <summary>
            /// Режим работы
            /// </summary>
            TransactionMode = 2,
            
            /// <summary>
            /// Печать реестра
            /// </summary>
            IsPrintedCheck = 3
        }

        #region Поля

        /// <summary>
        /// Название банка
        /// </summary>
        private string _bankName = "Сертификат";

        /// <summary>
        /// Печать реестра
        /// </summary>
        private bool _isPrintedCheck = true;

        /// <summary>
        /// Режим работы терминала
        /// </summary>
        protected BankTerminalTransactionMode TransactionMode = BankTerminalTransactionMode.Paying;

        /// <summary>
        /// Да
        /// </summary>
        private string _yes = "Да";

        /// <summary>
        /// Нет
        /// </summary>
        private string _no = "Нет";

        /// <summary>
        /// Открыт
        /// </summary>
        private bool _isOpen;

        /// <summary>
        /// Прерывание операции
        /// </summary>
        protected bool IsStop;

        /// <summary>
        /// Данные, полученные через виртуальный порт
        /// </summary>
        private string virtualPortMessage = String.Empty;

        /// <summary>
        /// Порт терминала
        /// </summary>
        private Port _port;

        /// <summary>
        /// Таймаут сервера
        /// </summary>
        private int _timeout = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.Parameters.AppServerTimeOut * 1000;

        /// <summary>
        /// Текст ошибки остановки операции
        /// </summary>
        private const string ErrorStopStr = "Операция прервана";

        /// <summary>
        /// Идентификатор валюты кассы
        /// </summary>
        private int _currencyId;
        #endregion

        /// <summary>
        /// Путь к серверу
        /// </summary>
        private string ServerFulPath
        {
            // Format template for the server base address: {0} is filled from _port.IPAddress and
            // {1} from _port.Number, followed by a fixed path segment. Every request method builds
            // its base from this, so Open must have set _port first.
            get { return "http://{0}:{1}/18BC649B-5C23-4cac-BF2A-096F1AAAE206"; }
        }
        
        /// <summary>
        /// Адрес получения данных о сертификате
        /// </summary>
        private string UrlGetCertificate
        {
            // {0} is the base address from ServerFulPath; {1} is the certificate key, escaped by
            // the caller with Uri.EscapeDataString.
            get { return "{0}/GetCertificate?cert_key={1}"; }
        }

        /// <summary>
        /// Адрес оплаты по сертификату
        /// </summary>
        private string UrlPayment
        {
            // Seven query values in order: escaped certificate key, amount (negative for an
            // annulment), store, cash desk, session, receipt number and the lock flag. The bool is
            // formatted by string.Format as True or False.
            get { return "{0}/Payment?cert_key={1}&pay_sum={2}&sarea_id={3}&cash_desk_id={4}&sess_id={5}&srec_num={6}&is_lock={7}"; }
        }

        /// <summary>
        /// Адрес получения данных о саданной операции
        /// </summary>
        private string UrlGetPayment
        {
            // {0} is the base address; {1} is the numeric payment id that SaveExecutePayment
            // returned and ExecuteTransaction later reads back from ACode.
            get { return "{0}/GetPayment?payment_id={1}"; }
        }

        /// <summary>
        /// Адрес удаления информации о сделанной операции
        /// </summary>
        private string UrlDeletePayment
        {
            // Same payment id as UrlGetPayment, plus the lock flag taken from IsRemoveCertificate
            // at the moment of deletion.
            get { return "{0}/DeletePayment?payment_id={1}&is_lock={2}"; }
        }

        #region Реализация интерфейса IBankTerminal

        #region Свойства

        #region BankName

        /// <summary>
        /// Название банка 
        /// </summary>
        public string BankName
        {
            // Starts as the field default and can be replaced through the Parameters setter. It is
            // also passed as the MFO field of the PaymentParameters returned by a payment.
            get { return _bankName; }
        }

        #endregion

        #region IsOfflineMode

        /// <summary>
        /// Offline режим
        /// </summary>
        public bool IsOfflineMode
        {
            // Always false: every operation needs a live answer from the certificate server.
            get { return false; }
        }

        #endregion

        #region DeviceName

        /// <summary>
        /// Название терминала
        /// </summary>
        public string DeviceName
        {
            // Fixed identifier string returned as the device name; it does not depend on the port
            // or on any setting.
            get { return "7ED25E93-8458-4F43-8CB6-4AF7F1764F16"; }
        }

        /// <summary>
        /// Отображаемое имя
        /// </summary>
        public string DeviceFriendlyName
        {
            // Human-readable label shown to users, unlike the identifier returned by DeviceName.
            get { return "PowerPOS SCO ПС Online"; }
        }

        #endregion

        #region DefaultPort

        /// <summary>
        /// Порт по умолчанию
        /// </summary>
        public Port DefaultPort
        {
            // A new Port object on each read: network type, the local loopback host and port 8080.
            // IsPortSupported accepts it because its type is Net.
            get { return new Port(PortType.Net, 8080, "127.0.0.1"); }
        }

        #endregion

        #region PortType

        /// <summary>
        /// Возвращает поддерживаемые Интерфейсы/порты устройства
        /// </summary>
        public PortType[] PortTypes
        {
            // Only the network port type is offered; IsPortSupported scans this same array.
            get { return new[] { PortType.Net }; }
        }

        #endregion

        #region Параметры

        /// <summary>
        /// Параметры
        /// </summary>
        public Parameter[] Parameters
        {
            get
            {
                // Each read builds a fresh list from the current field values, so callers get a
                // snapshot and not live objects.
                var paramList = new List<Parameter>();

                // Free-text parameter with limits 0 and 50, seeded with the current bank name.
                paramList.Add(new Parameter((int)SettingsParameter.BankName, BankName, 0, 50, "Название банка"));
                // Choice parameter: the current mode as text, plus the three modes that
                // CanExecuteTransaction recognizes.
                paramList.Add(new Parameter((int)SettingsParameter.TransactionMode, BankTerminalHelper.BankTerminalTransactionModeToString(TransactionMode),
                                            new[]
                                                {
                                                    BankTerminalHelper.BankTerminalTransactionModeToString(BankTerminalTransactionMode.Paying),
                                                    BankTerminalHelper.BankTerminalTransactionModeToString(BankTerminalTransactionMode.ReversePaying),
                                                    BankTerminalHelper.BankTerminalTransactionModeToString(BankTerminalTransactionMode.Refund)
                                                }, "Режим работы"));
                // Yes/no choice shown with the same _yes and _no strings that the setter compares
                // against.
                paramList.Add(new Parameter((int)SettingsParameter.IsPrintedCheck, _isPrintedCheck ? _yes : _no, new[] { _yes, _no }, "Печать реестра"));
                
                // The three keys returned here are exactly the keys the setter handles.
                return paramList.ToArray();
            }
            set
            {
                // Items are applied in array order, so if a key appears twice the last item wins.
                foreach (Parameter item in value)
                {
                    // Any key not in SettingsParameter falls through the switch and is ignored.
                    switch (item.Key)
                    {
                        case (int)SettingsParameter.BankName:
                            _bankName = item.StringValue;
                            break;
                        case (int)SettingsParameter.TransactionMode:
                            // The text is converted back with the same helper pair used by the
                            // getter, so a value read from Parameters round-trips unchanged.
                            TransactionMode = BankTerminalHelper.StringToBankTerminalTransactionMode(item.StringValue);
                            break;
                        case (int)SettingsParameter.IsPrintedCheck:
                            // True only when the text equals _yes exactly. For example "Нет", an
                            // empty string or a differently cased "да" all switch printing off.
                            _isPrintedCheck = (item.StringValue == _yes) ? true : false;
                            break;
                    }
                }
            }
        }
        #endregion

        #region IsOpened

        /// <summary>
        /// Открыт
        /// </summary>
        public bool IsOpened
        {
            // Set by Open and cleared by Close; nothing else changes it.
            get { return _isOpen; }
        }

        #endregion

        #region IsRemoveCertificate

        /// <summary>
        /// Признак, необходимо ли удалять сертификат из базы.       
        /// </summary>
        public bool IsRemoveCertificate
        {
            // Read from the current cash profile on every access, never cached. ExecuteTransaction
            // passes it as the is_lock flag to both SaveExecutePayment and DeletePayment.
            get { return CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.Parameters[CashPvg.OnlineCertificateIsRemove]; }
        }
        #endregion

        /// <summary>
        /// Explicit interface member that exposes the protected TransactionMode field as read-only
        /// through IBankTerminal.
        /// </summary>
        BankTerminalTransactionMode IBankTerminal.TransactionMode
        {
            get { return TransactionMode; }
        }
        #endregion

        #region Методы
        
        /// <summary>
        /// Сообщение о состоянии
        /// </summary>
        public event StatusMessageEventHandler StatusMessage;

        /// <summary>
        /// Сообщение на печать
        /// </summary>
        public event PrintMessageEventHandler PrintMessage;

        /// <summary>
        /// Raises StatusMessage synchronously with this terminal as sender. If nobody is subscribed
        /// the message is dropped silently.
        /// </summary>
        protected void OnStatusMessage(string message)
        {
            var eArgs = new MessageEventArgs(message);

            if (StatusMessage != null)
            {
                StatusMessage(this, eArgs);
            }
        }

        /// <summary>
        /// OnPrintMessage
        /// </summary>
        /// <param name="message"></param>
        protected void OnPrintMessage(string message)
        {
            // A status line is always raised before the print event, even when no PrintMessage
            // handler is attached.
            OnStatusMessage("Ожидайте! Идет печать чека.");

            var eArgs = new MessageEventArgs(message);

            if (PrintMessage != null)
            {
                PrintMessage(this, eArgs);
            }
        }

        #region CanExecuteTransaction
        /// <summary>
        /// Возвращает true, если терминал может выполнить операцию в текущем состоянии
        /// </summary>
        /// <param name="transactionType">Тип операции</param>
        /// <returns>True - операция может быть выполнена</returns>
        public bool CanExecuteTransaction(TransactionType transactionType)
        {
            // Each mode permits one family of three transaction types, a plain operation plus its
            // partial and complete cancels. For example, in Refund mode only Refund,
            // PartialCancelRefund and CompleatCancelRefund return true.
            switch (transactionType)
            {
                case TransactionType.Pay:
                case TransactionType.PartialCancel:
                case TransactionType.CompleatCancel:
                    return TransactionMode == BankTerminalTransactionMode.Paying;

                case TransactionType.PayReverse:
                case TransactionType.PartialCancelReverse:
                case TransactionType.CompleatCancelReverse:
                    return TransactionMode == BankTerminalTransactionMode.ReversePaying;
                
                case TransactionType.Refund:
                case TransactionType.PartialCancelRefund:
                case TransactionType.CompleatCancelRefund:
                    return TransactionMode == BankTerminalTransactionMode.Refund;

                // Any other transaction type is rejected in every mode.
                default:
                    return false;
            }
        }
        #endregion

        #region GetCertificateResiualSum
        /// <summary>
        /// Получает оставшуюся сумму на сертификате
        /// </summary>
        /// <param name="certKey">Номер сертификата</param>
        /// <returns>Сумма на счету</returns>
        private int GetCertificateResiualSum(string certKey)
        {
            // Builds the full URL in two steps: first the base address from the port, then the
            // endpoint with the escaped key. A null key is sent as an empty value.
            var webrequest = (HttpWebRequest)WebRequest.Create(string.Format(UrlGetCertificate, string.Format(ServerFulPath, _port.IPAddress, _port.Number), Uri.EscapeDataString(certKey ?? string.Empty)));

            try
            {
                // _timeout is already in milliseconds, so a slow server ends in a WebException,
                // which is caught below and reported as "server unavailable".
                webrequest.Timeout = _timeout;
                using (var response = webrequest.GetResponse())
                {
                    using (var resStream = response.GetResponseStream())
                    {
                        var document = new XmlDocument();
                        // Setting XmlResolver to null keeps the loaded document from fetching
                        // external DTDs or entities.
                        document.XmlResolver = null;
                        if (resStream != null)
                        {
                            document.Load(resStream);
                            var nodes = document.GetElementsByTagName("sum");
                            // Exactly one sum element is required. Zero or several fall through to
                            // the "not found" error below.
                            if (nodes.Count == 1)
                            {
                                // int.Parse throws on a non-integer value; that exception reaches
                                // the generic catch and is reported as an unavailable server, not
                                // a bad certificate.
                                var result = int.Parse(nodes[0].InnerText);
                                // A negative balance marks a certificate that cannot be used. Zero
                                // is returned as is, and callers reject it as "no funds".
                                if (result < 0)
                                {
                                    throw new DeviceException("Данный сертификат не может быть использован!");
                                }
                                return result;
                            }
                        }
                        // Reached when the stream is null or the sum element is missing or
                        // repeated.
                        throw new DeviceException("Сертификат не найден!");
                    }
                }
            }
            catch (DeviceException)
            {
                // DeviceException is rethrown unchanged so the specific messages above reach the
                // caller instead of the generic one.
                throw;
            }
            catch (Exception ex)
            {
                // Every other failure (network, timeout, XML or number parsing) is logged and
                // turned into one uniform DeviceException.
                Log.Write(ex, this);
                throw new DeviceException("Сервер сертификатов недоступен!");
            }

        }
        #endregion

        #region SaveExecutePayment
        /// <summary>
        /// Сохраняет информацию о совершенной операции на сервере
        /// </summary>
        /// <param name="certKey">Номер сертификата</param>
        /// <param name="paySum">Сумма оплаты</param>
        /// <param name="sareaId">Идентификатор магазина</param>
        /// <param name="cashDeskId">Идентификатор кассового места</param>
        /// <param name="sessId">Идентификатор сессии</param>
        /// <param name="receiptNumId">Номер чека</param>
        /// <param name="isLock">Блокирование операции в программе [Об
        ///  одноразовости касового места</param>
        /// <returns>Номер совершенной операции</returns>
        private int SaveExecutePayment(string certKey, int paySum, int sareaId, int cashDeskId, int sessId, int receiptNumId, bool isLock)
        {
            // Amounts and ids are formatted straight into the query. For an annulment paySum is
            // negative, for example -500.
            var webrequest = (HttpWebRequest)WebRequest.Create(string.Format(UrlPayment, string.Format(ServerFulPath, _port.IPAddress, _port.Number), Uri.EscapeDataString(certKey ?? string.Empty), paySum, sareaId, cashDeskId, sessId, receiptNumId, isLock));

            try
            {
                webrequest.Timeout = _timeout;
                // -1 stays in place when the reply lacks a single payment_id element, so the check
                // below turns that case into a failure.
                var result = -1;
                using (var response = webrequest.GetResponse())
                {
                    using (var resStream = response.GetResponseStream())
                    {
                        var document = new XmlDocument();
                        document.XmlResolver = null;
                        if (resStream != null)
                        {
                            document.Load(resStream);
                            var nodes = document.GetElementsByTagName("payment_id");
                            if (nodes.Count == 1)
                            {
                                // The server's payment id becomes the ACode of the returned
                                // PaymentParameters, and later cancels use it to find this record
                                // again.
                                result = int.Parse(nodes[0].InnerText);
                            }
                        }
                        else
                        {
                            // A null stream is treated as a failed redemption, not as an
                            // unreachable server.
                            throw new DeviceException("Не удалось погасить сертификат!");
                        }

                    }
                }

                // Ids of zero or less count as failure, as does the -1 default. Only a positive id
                // is returned.
                if (result <= 0)
                {
                    throw new DeviceException("Не удалось погасить сертификат!");
                }

                return result;
            }
            catch (DeviceException)
            {
                // Keeps the specific redemption message instead of the generic wrapper below.
                throw;
            }
            catch (Exception ex)
            {
                // Parse and network errors are logged, then reported as an unavailable server.
                Log.Write(ex, this);
                throw new DeviceException("Сервер сертификатов недоступен!");
            }
        }

        #endregion

        #region GetPayment
        /// <summary>
        /// Получает информацию о совершенной операции по платежу
        /// </summary>
        /// <param name="paymentId">Номер платежа</param>
        /// <returns>Данные по платежу</returns>
        private Payment GetPayment(int paymentId)
        {
            // The payment id comes from ExecuteTransaction, which parses it from the stored ACode
            // text.
            var webrequest = (HttpWebRequest)WebRequest.Create(string.Format(UrlGetPayment, string.Format(ServerFulPath, _port.IPAddress, _port.Number), paymentId));

            try
            {
                webrequest.Timeout = _timeout;
                using (var response = webrequest.GetResponse())
                {
                    using (var resStream = response.GetResponseStream())
                    {
                        var document = new XmlDocument();
                        document.XmlResolver = null;
                        if (resStream != null)
                        {
                            document.Load(resStream);
                            // All field lists are fetched up front; the checks below need exactly
                            // one of each.
                            var resultNodes = document.GetElementsByTagName("ResultQuery");
                            var certKeyNodes = document.GetElementsByTagName("cert_key");
                            var certKeyIdNodes = document.GetElementsByTagName("cert_id");
                            var paySumNodes = document.GetElementsByTagName("pay_sum");
                            var paydateNodes = document.GetElementsByTagName("pay_time");
                            var sareaIdNodes = document.GetElementsByTagName("sarea_id");
                            var cashDeskIdNodes = document.GetElementsByTagName("cash_desk_id");
                            var sessIdNodes = document.GetElementsByTagName("sess_id");
                            var sronumNodes = document.GetElementsByTagName("srec_num");

                            // The reply must contain exactly one ResultQuery element; otherwise
                            // the method ends with "not found".
                            if (resultNodes.Count == 1)
                            {

                                // The certificate may come back as cert_key or as cert_id. Either
                                // one is enough, and cert_key is preferred when both are present.
                                if (certKeyNodes.Count == 1 || certKeyIdNodes.Count == 1)
                                {
                                    // Each remaining field must appear exactly once. One missing
                                    // or duplicated element sends the whole reply to the "not
                                    // found" error.
                                    if (paySumNodes.Count == 1 && paydateNodes.Count == 1 && sareaIdNodes.Count == 1 && cashDeskIdNodes.Count == 1 && sessIdNodes.Count == 1 && sronumNodes.Count == 1)
                                    {
                                        // int.Parse and Convert.ToDateTime follow the current
                                        // culture and throw on bad text. Such errors reach the
                                        // generic catch and are reported as an unavailable server.
                                        return new Payment
                                        {
                                            CertificateKey = certKeyNodes.Count == 1 ? certKeyNodes[0].InnerText : certKeyIdNodes[0].InnerText,
                                            PaymentSum = int.Parse(paySumNodes[0].InnerText),
                                            PaymentDate = Convert.ToDateTime(paydateNodes[0].InnerText),
                                            SareaId = int.Parse(sareaIdNodes[0].InnerText),
                                            CashDeskId = int.Parse(cashDeskIdNodes[0].InnerText),
                                            SessId = int.Parse(sessIdNodes[0].InnerText),
                                            SrecNumber = int.Parse(sronumNodes[0].InnerText)
                                        };
                                    }
                                }
                            }
                        }
                        // Reached for a null stream or for any reply that fails the element-count
                        // checks above.
                        throw new DeviceException("Сертификат не найден!");
                    }
                }
            }
            catch (DeviceException)
            {
                // Specific messages pass through unchanged; everything else is wrapped below.
                throw;
            }
            catch (Exception ex)
            {
                // Logged with this terminal as context before the generic message is thrown.
                Log.Write(ex, this);
                throw new DeviceException("Сервер сертификатов недоступен!");
            }
        }
        #endregion

        #region DeletePayment
        /// <summary>
        /// Удаляет информацию о совершенной операции по номеру платежа
        /// </summary>
        /// <param name="paymentId">Номер платежа</param>
        /// <param name="isLock">Блокирование операции в программе [Об
        ///  одноразовости касового места</param>
        private void DeletePayment(int paymentId, bool isLock)
        {
            // The lock flag is sent again on delete, read from IsRemoveCertificate at the moment
            // of the call.
            var webrequest = (HttpWebRequest)WebRequest.Create(string.Format(UrlDeletePayment, string.Format(ServerFulPath, _port.IPAddress, _port.Number), paymentId, isLock));

            try
            {

                // Uses the same millisecond timeout as the other requests.
                webrequest.Timeout = _timeout;
                using (var response = webrequest.GetResponse())
                {
                    using (var resStream = response.GetResponseStream())
                    {
                        var document = new XmlDocument();
                        document.XmlResolver = null;
                        if (resStream != null)
                        {
                            document.Load(resStream);
                            // Only a single result element is examined. When it is missing,
                            // repeated or the stream is null, the method returns without throwing.
                            var resultNodes = document.GetElementsByTagName("result");
                            if (resultNodes.Count == 1)
                            {
                                // Any value other than 1 means the server could not find the
                                // payment, for example 0.
                                if (int.Parse(resultNodes[0].InnerText) != 1)
                                {
                                    throw new DeviceException("Платёж не найден!");
                                }
                            }
                        }
                    }
                }


            }
            catch (DeviceException)
            {
                // Keeps the "payment not found" message intact.
                throw;
            }
            catch (Exception ex)
            {
                // Network and parse errors, including a non-numeric result, are logged and
                // reported as an unavailable server.
                Log.Write(ex, this);
                throw new DeviceException("Сервер сертификатов недоступен!");
            }
        }
        #endregion

        #region CheckExtendedParameters

        /// <summary>
        /// Accepts any extended parameters without checking them; GetExtendedParameters never
        /// requests any.
        /// </summary>
        public void CheckExtendedParameters(TransactionInfoParameter[] extParameters, TransactionType transactionType)
        {
            
        }

        #endregion

        #region Close

        /// <summary>
        /// Only clears the open flag. _port is kept, so the request methods still build addresses
        /// from the last opened port.
        /// </summary>
        public void Close()
        {
            _isOpen = false;
        }
        #endregion

        #region CloseWorkDay
        /// <summary>
        /// Закрыть рабочую смену
        /// </summary>
        public void CloseWorkDay()
        {
        }
        #endregion

        #region CreateClientWithdraw
        
        /// <summary>
        /// Cash withdrawal is refused unconditionally, whatever the amount.
        /// </summary>
        public void CreateClientWithdraw(Money summa)
        {
            throw new DeviceException("Операция выдачи наличных не поддерживается!");
        }
        #endregion

        #region ExecuteUserCommand
        /// <summary>
        /// ExecuteUserCommand
        /// </summary>
        /// <param name="commandId"></param>
        /// <param name="commandData"></param>
        /// <returns></returns>
        public object ExecuteUserCommand(int commandId, object commandData)
        {
            // No user commands exist; every id returns null.
            return null;
        }
        #endregion

        #region GetAccountsInfo
        /// <summary>
        /// GetAccountsInfo
        /// </summary>
        /// <param name="cardCode"></param>
        public AccountInfo[] GetAccountsInfo(string cardCode)
        {
            // May throw from the server call ("not found", "cannot be used", "unavailable") before
            // the zero check below.
            var sum = GetCertificateResiualSum(cardCode);
            // Turns a zero balance into an error, so only positive balances are reported.
            if (sum <= 0)
            {
                throw new DeviceException("На сертификате нет средств!");
            }
            // A single account keyed by the certificate code, with its balance wrapped in Money.
            var result = new AccountInfo(cardCode, new Money(sum));
            return new[] {result};
        }
        #endregion

        #region GetDefaultParameters
        /// <summary>
        /// GetDefaultParameters
        /// </summary>
        /// <param name="portType"></param>
        /// <returns></returns>
        public Parameter[] GetDefaultParameters(PortType portType)
        {
            // Returns the current settings rather than factory defaults, whatever the port type.
            return Parameters;
        }
        #endregion

        #region GetExtendedParameters
        /// <summary>
        /// GetExtendedParameters
        /// </summary>
        /// <param name="transactionType"></param>
        /// <returns></returns>
        public TransactionInfoParameter[] GetExtendedParameters(TransactionType transactionType)
        {
            // No extended parameters are needed for any transaction type.
            return new TransactionInfoParameter[0];
        }
        #endregion

        #region GetParameters
        /// <summary>
        /// GetParameters
        /// </summary>
        /// <param name="portType"></param>
        public Parameter[] GetParameters(PortType portType)
        {
            // Ignores portType, because only the network type is supported.
            return Parameters;
        }
        #endregion

        #region Init
        /// <summary>
        /// Инициализировать
        /// </summary>
        /// <param name="sareaId">сarea id</param>
        /// <param name="systemId">system id</param>
        /// <param name="currencyId">currency id</param>
        /// <param name="deviceId">device id</param>
        public void Init(int sareaId, int systemId, int currencyId, int deviceId)
        {
            // Only the currency id is kept; ExecuteTransaction rejects any other currencyCode.
            // Before Init runs, _currencyId is 0.
            _currencyId = currencyId;
        }
        #endregion

        #region IsPortSupported

        public bool IsPortSupported(PortType portType)
        {
            // Linear scan of PortTypes. With a single entry, only PortType.Net returns true.
            foreach (var item in PortTypes)
            {
                if (item == portType)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region OfflineAuthorization
        /// <summary>
        /// OfflineAuthorization
        /// </summary>
        /// <param name="authorizationCode"></param>
        public void OfflineAuthorization(string authorizationCode)
        {
            
        }
        #endregion

        #region Open
        /// <summary>
        /// Открывает устройство по указнному порту 
        /// </summary>
        /// <param name="port">Информация о порте</param>
        public void Open(Port port)
        {
            // Clears any leftover stop request so the next scan wait does not abort at once.
            IsStop = false;
            // Open makes no network call, so a wrong address only shows up as "server unavailable"
            // on the first request.
            _isOpen = true;
            // Stored port used by every URL; ExecuteTransaction needs Open to have been called
            // first.
            _port = port;
           
        }
        #endregion

        #region OpenWorkDay
        /// <summary>
        /// Открыть рабочую смену
        /// </summary>
        public void OpenWorkDay()
        {
        }
        #endregion

        #region Stop
        /// <summary>
        /// Останавливает работу терминала
        /// </summary>
        public void Stop()
        {
            // Only raises the flag. The scan-wait loop in ExecuteTransaction checks it every 50
            // ms, clears it and throws "Операция прервана".
            IsStop = true;
        }
        #endregion

        #region VirtualPort
        /// <summary>
        /// VirtualPort 
        /// </summary>
        /// <param name="message">Сообщение</param>
        public void VirtualPort(string message)
        {
            // Keeps the first non-empty message until ExecuteTransaction clears the field. Later
            // scans and empty or null messages are ignored in the meantime.
            if (!String.IsNullOrEmpty(message) && String.IsNullOrEmpty(virtualPortMessage))
                virtualPortMessage = message;
        }
        #endregion

        #region ExecuteTransaction
        /// <summary>
        /// Выполняет указанную операцию 
        /// </summary>
        /// <param name="summa">Сумма для проведения операции (для валюты кассы). Если операция типа Refund, то сумма - комиссия за перевод.</param>
        /// <param name="paymentParameters">Реквизиты платежа. Заполняется для операции Refund.</param>
        /// <param name="transactionType">Тип транзакции</param>
        /// <param name="extParameters">Список дополнительных параметров</param>
        /// <param name="currencySum">Сумма операции в валюте</param>
        /// <param name="currencyCode">Код валюты транзакции</param>
        /// <param name="decimalPlace">Количество знаков после запятой у валюты транзакции</param>
        /// <returns>Реквизиты платежа</returns>
        public PaymentParameters ExecuteTransaction(Money summa, PaymentParameters paymentParameters, TransactionType transactionType, TransactionInfoParameter[] extParameters, decimal currencySum, int currencyCode, byte decimalPlace)
        {
            // Store, desk, session and receipt number come from the cash-desk domain service. They
            // are sent with new payments and compared against stored ones during cancels.
            var sareaId = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.SareaId;
            var cashDeskId = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.CashDeskId;
            int sessId;
            var session = CashDeskDomainService.GetUniqueInstance().SessionInfo;
            sessId = session.SessId;
            // For an annulment this number is replaced by the annulment receipt's own number
            // inside that branch.
            var receiptNumId = CashDeskDomainService.GetUniqueInstance().Market.CurrentReceipt.SystemNumber;

            // The transaction currency must equal the one given to Init, otherwise nothing is sent
            // to the server.
            if (_currencyId != currencyCode)
            {
                throw new DeviceException("Оплата в данной валюте не поддерживается!");
            }

            // Drops any scan that arrived before this call, so the payment loop waits for a fresh
            // one.
            virtualPortMessage = "";

            // Pay-type requests redeem a scanned certificate, PartialCancel types annul an earlier
            // payment with a negative record, and CompleatCancel types delete a stored record.
            // Cases that return nothing fall through to the final exception.
            switch (transactionType)
            {
                case TransactionType.Pay:
                case TransactionType.PayReverse:
                case TransactionType.Refund:
                    //Команда оплаты по сертификату 
                    var printMessage = string.Format("Оплата{0}", Convert.ToChar(26));

                    // The prompt is raised before waiting; the loop below blocks the calling
                    // thread until VirtualPort supplies a key or Stop is called.
                    OnStatusMessage("Отсканируйте сертификат!");
                    while (String.IsNullOrEmpty(virtualPortMessage))
                    {
                        if (IsStop)
                        {
                            // The flag is reset before throwing so the next transaction starts
                            // clean.
                            IsStop = false;
                            throw new DeviceException(ErrorStopStr);
                        }
                        // Polls every 50 ms; with no scan and no Stop this loop never ends.
                        Thread.Sleep(50);
                    }
                    var certKey = virtualPortMessage;
                    // Server errors from the balance lookup propagate out before any payment is
                    // recorded.
                    var sum = GetCertificateResiualSum(certKey);

                    if (sum <= 0)
                    {
                        throw new DeviceException("На сертификате нет средств!");
                    }

                    // Example: balance 300, amount 500 gives this error; balance 1000, amount 500
                    // goes on to record 500.
                    if (sum < summa.Amount)
                    {
                        throw new DeviceException("На сертификате недостаточно средств!");
                    }

                    // IsRemoveCertificate is sent as is_lock. A failure here throws before
                    // anything is printed.
                    var paymentId = SaveExecutePayment(certKey, summa.Amount, sareaId, cashDeskId, sessId, receiptNumId, IsRemoveCertificate);
                    // The printed line holds the key, the balance before payment in brackets and
                    // the amount charged, each part followed by the character with code 26.
                    printMessage += string.Format("{0} [{1}]: {2}{3}", certKey, new Money(sum).ToString("C"), summa.ToString("C"), Convert.ToChar(26));
                    if (_isPrintedCheck)
                    {
                        OnPrintMessage(printMessage);
                    }
                    // Constructor order (amount, ACode, RCode, CardNumber, MFO, type): the payment
                    // id goes to ACode and the certificate key to both RCode and CardNumber, which
                    // the cancel branches read back.
                    return new PaymentParameters(summa, paymentId.ToString(), certKey, certKey, _bankName, transactionType);

                case TransactionType.PartialCancel:
                case TransactionType.PartialCancelReverse:
                case TransactionType.PartialCancelRefund:
                    //Команда аннулирования

                    var reverseReceipt = CashDeskDomainService.GetUniqueInstance().Market.NulabelReceipt;

                    // An annulment is only possible while the market holds a receipt of type
                    // Nulabel.
                    if (reverseReceipt != null
                        && reverseReceipt.Type == Receipt.ReceiptType.Nulabel)
                    {
                        var reversePrintMessage = string.Format("Аннулирование{0}", Convert.ToChar(26));

                        // The new negative record is tied to the annulment receipt, not to the
                        // original sale receipt.
                        receiptNumId = reverseReceipt.SystemNumber;
                        // ACode from the original payment is parsed as the server payment id;
                        // non-numeric text throws FormatException outside the server-call error
                        // handling.
                        var compensationInfo = GetPayment(int.Parse(paymentParameters.ACode));
                        // Amount, store, desk, session and the original receipt number
                        // (RefundReasonSystemReceipt) must all match the stored payment. Any
                        // difference stops the annulment.
                        if (compensationInfo.PaymentSum != summa.Amount
                            || compensationInfo.SareaId != sareaId
                            || compensationInfo.CashDeskId != cashDeskId
                            || compensationInfo.SessId != sessId
                            || compensationInfo.SrecNumber != reverseReceipt.RefundReasonSystemReceipt)
                        {
                            throw new DeviceException("Сумма оплаты на сервисе сертификатов и сумма аннулирования не совпадают!");
                        }
                        // Records the reversal as a payment of the negated amount on the same
                        // certificate (RCode). For example, an original 500 becomes -500.
                        paymentId = SaveExecutePayment(paymentParameters.RCode, compensationInfo.PaymentSum * -1, sareaId, cashDeskId, sessId, receiptNumId, IsRemoveCertificate);

                        reversePrintMessage += string.Format("{0}: {1}{2}", paymentParameters.RCode, new Money(compensationInfo.PaymentSum).ToString("C"), Convert.ToChar(26));
                        if (_isPrintedCheck)
                        {
                            OnPrintMessage(reversePrintMessage);
                        }
                        // The new negative payment's id replaces ACode, so a later complete cancel
                        // deletes this reversal record, not the original.
                        return new PaymentParameters(summa, paymentId.ToString(), paymentParameters.RCode, paymentParameters.CardNumber, paymentParameters.MFO, transactionType);
                    }

                    // A refund receipt cannot be served by this terminal and is reported as a
                    // warning instead of an error.
                    if (CashDeskDomainService.GetUniqueInstance().Market.RefundReceipt != null
                        && CashDeskDomainService.GetUniqueInstance().Market.RefundReceipt.Type == Receipt.ReceiptType.Refund)
                    {
                        throw new DeviceWarning("Возврат оплаты онлайн сертификатом не поддерживается.");
                    }

                    // Leaving the switch leads to the final "type not supported" exception.
                    break;

                case TransactionType.CompleatCancel:
                case TransactionType.CompleatCancelReverse:
                case TransactionType.CompleatCancelRefund:
                    //Команда отмены 
                    if (paymentParameters.TransactionType == TransactionType.Pay
                        || paymentParameters.TransactionType == TransactionType.PayReverse
                        || paymentParameters.TransactionType == TransactionType.Refund)
                    {
                        var cancelMessage = string.Format("Отмена оплаты{0}", Convert.ToChar(26));
                        // Looks up the payment saved at pay time by its id from ACode.
                        var tranInfo = GetPayment(int.Parse(paymentParameters.ACode));
                        // Checks against the stored Summa, not the requested amount, and does not
                        // compare the receipt number.
                        if (tranInfo.PaymentSum != paymentParameters.Summa.Amount
                            || tranInfo.SareaId != sareaId
                            || tranInfo.CashDeskId != cashDeskId
                            || tranInfo.SessId != sessId)
                        {
                            throw new DeviceException(string.Format("Сумма оплаты на сервисе сертификатов и сумма отмены не совпадают [{0}]!", paymentParameters.CardNumber));
                        }
                        // Deletes the record on the server; a non-1 result throws "payment not
                        // found" before anything is printed.
                        DeletePayment(int.Parse(paymentParameters.ACode), IsRemoveCertificate);
                        cancelMessage += string.Format("{0}: {1}{2}", paymentParameters.RCode, paymentParameters.Summa.ToString("C"), Convert.ToChar(26));
                        if (_isPrintedCheck)
                        {
                            OnPrintMessage(cancelMessage);
                        }
                        // The result keeps the original amount and identifiers, with the type
                        // changed to the cancelling one.
                        return new PaymentParameters(paymentParameters.Summa,
                                                     paymentParameters.ACode,
                                                     paymentParameters.RCode,
                                                     paymentParameters.CardNumber,
                                                     paymentParameters.MFO,
                                                     transactionType);
                    }
                    // Cancelling an annulment deletes the negative record that the PartialCancel
                    // branch created.
                    if (paymentParameters.TransactionType == TransactionType.PartialCancel
                        || paymentParameters.TransactionType == TransactionType.PartialCancelReverse
                        || paymentParameters.TransactionType == TransactionType.PartialCancelRefund)
                    {
                        var reverseReceipt2 = CashDeskDomainService.GetUniqueInstance().Market.NulabelReceipt;
                        if (reverseReceipt2 != null && reverseReceipt2.Type == Receipt.ReceiptType.Nulabel)
                        {
                            // The stored reversal must carry this annulment receipt's number,
                            // because it was saved with that number.
                            var reverseReceiptNum = reverseReceipt2.SystemNumber;
                            var reversCancelMessage = string.Format("Отмена аннулирования{0}", Convert.ToChar(26));

                            var tranInfo01 = GetPayment(int.Parse(paymentParameters.ACode));
                            // The stored amount is negative, so it is negated before comparing.
                            // For example, a stored -500 matches a Summa of 500.
                            if (tranInfo01.PaymentSum * -1 != paymentParameters.Summa.Amount
                                || tranInfo01.SareaId != sareaId
                                || tranInfo01.CashDeskId != cashDeskId
                                || tranInfo01.SessId != sessId
                                || tranInfo01.SrecNumber != reverseReceiptNum)
                            {
                                throw new DeviceException(string.Format("Сумма аннулирования на сервисе сертификатов и сумма отмены не совпадают [{0}]!", paymentParameters.CardNumber));
                            }
                            // Removing the reversal record undoes the annulment on the server.
                            DeletePayment(int.Parse(paymentParameters.ACode), IsRemoveCertificate);
                            // Prints the amount requested for this cancel (summa), not the stored
                            // one.
                            reversCancelMessage += string.Format("{0}: {1}{2}", paymentParameters.RCode, new Money(summa.Amount).ToString("C"), Convert.ToChar(26));
                            if (_isPrintedCheck)
                            {
                                OnPrintMessage(reversCancelMessage);
                            }
                            return new PaymentParameters(summa, 
                                                         paymentParameters.ACode, 
                                                         paymentParameters.RCode, 
                                                         paymentParameters.CardNumber, 
                                                         paymentParameters.MFO, 
                                                         transactionType);
                        }

                        // Same refund-receipt warning as in the annulment branch.
                        if (CashDeskDomainService.GetUniqueInstance().Market.RefundReceipt != null
                            && CashDeskDomainService.GetUniqueInstance().Market.RefundReceipt.Type == Receipt.ReceiptType.Refund)
                        {
                            throw new DeviceWarning("Возврат оплаты онлайн сертификатом не поддерживается.");
                        }
                    }
                    // Other stored types, or a missing Nulabel receipt without a refund receipt,
                    // reach the final exception.
                    break;
            }

            // Reached by every transaction type or state that no branch above handled.
            throw new DeviceException("Данный тип оплаты онлайн сертификатом не поддерживается!");
        }

        #endregion

        #endregion

        #endregion
    }
}
