/*
 * Implements a QR-code bank terminal for the cash desk. It talks to a payment service through
 * OplatiApiManager and keeps the session token, the shift and the in-flight order number in a
 * shared TokenManager. Setting Parameters applies the settings and rebuilds both managers, and
 * Init supplies the accepted currency, so both must come before ExecuteTransaction. A payment
 * first gets the customer's consent in one of three modes (a code from the customer's phone, a
 * PIN, or a dynamic QR shown at the desk), then posts the payment with an optional receipt and
 * polls its status. Stop and VirtualPort feed the waiting loops from outside, and PrintReport
 * turns the shift's payments into printable text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Globals.CashDesk;
using OplatiBank.Dto;
using ScoPlugin.ReceiptWrapper;
using ZXing;
using ZXing.QrCode;

namespace OplatiBank
{
    public class OplatiTerminal : IBankTerminal
    {
        /// <summary>
        /// Built once in the constructor and returned by the Parameters getter and GetParameters;
        /// the setter reads values from its argument and does not write them back into this array.
        /// </summary>
        private readonly Parameter[] _parametersDefault;
        /// <summary>
        /// Set by Stop and checked by the consent and scanner waiting loops in ExecuteTransaction
        /// every 50 or 100 ms; ExecuteTransaction resets it to false near the start of each call,
        /// after the discount check.
        /// </summary>
        private bool IsStop = false;
        /// <summary>
        /// Decides which transaction types CanExecuteTransaction accepts; in this default mode only
        /// plain Payment, Reversal and Refund are accepted.
        /// </summary>
        private BankTerminalTransactionMode _transactionMode = BankTerminalTransactionMode.CommunicatesWithOpenRegistr;
        private PaymentMode _paymentMode = PaymentMode.PhoneQr;
        private ShowQrMode _showQrMode = ShowQrMode.CashierDisplay;
        /// <summary>
        /// When true, ExecuteTransaction refuses to run while the current receipt carries any
        /// discount.
        /// </summary>
        private bool _isBlockDiscount = false;
        /// <summary>
        /// Passed to the API manager as IsLoging when settings are applied.
        /// </summary>
        private bool _isLog = false;
        /// <summary>
        /// Set by Init; ExecuteTransaction rejects any currencyCode different from it, so before
        /// Init only code 0 passes.
        /// </summary>
        private int _currencyId;
        private OplatiApiManager? _apiManager;
        private TokenManager? _tokenManager;
        /// <summary>
        /// Message for every DeviceException raised when the operator stops a waiting loop or
        /// chooses to cancel after the loyalty question.
        /// </summary>
        private const string ErrorStopStr = "Операция прервана";

        /// <summary>
        /// Key into the current receipt's ReceiptEnvironment; a non-empty string stored there is
        /// used as the phone QR code instead of waiting for scanner input, and is removed after one
        /// use.
        /// </summary>
        public static System.Guid QrKey = new System.Guid("510F551D-53C8-4DCB-9E50-95589E35316A");

        #region Public поля

        public string BankName { get; private set; } = "Оплати";

        /// <summary>
        /// Compared with each card payment's MFO when building the receipt, stripped with an
        /// underscore from the shift in the report, and returned in every PaymentParameters.
        /// </summary>
        private string _mfo = "Oplati";
        private string _url = "cashboxapi.o-plati.by/ms-pay/";
        private string _cashDeskNumber = "";
        private string _staticQr = "";
        /// <summary>
        /// Seconds between status polls; the consent loops sleep in 100 ms steps for this many
        /// seconds, and the payment status loop sleeps this many whole seconds.
        /// </summary>
        private int _pollingInterval = 3;
        /// <summary>
        /// Character width of the printed report lines, used to pad amounts to the right edge.
        /// </summary>
        private int _widthReceiptLine = 34;
        private bool _isSetTls = true;
        /// <summary>
        /// When true, a phone code scanned at the desk is checked for loyalty cards before the
        /// payment is posted.
        /// </summary>
        private bool _isLoadLoyalty = true;
        /// <summary>
        /// When false, payments are posted with a null Receipt.
        /// </summary>
        private bool _isSendReceipt = true;
        /// <summary>
        /// Server reply timeout in seconds, passed to OplatiApiManager; the setting allows 1 to
        /// 600.
        /// </summary>
        private int _timeout = 10;

        /// <summary>
        /// Holds the first non-empty text handed to VirtualPort since the last reset in
        /// ExecuteTransaction; the phone-QR branch waits until it is filled.
        /// </summary>
        private string virtualPortMessage = string.Empty;
        #endregion

        /// <summary>
        /// These exact strings are both offered as choices and compared when parsing settings, so
        /// changing them changes how incoming values are read.
        /// </summary>
        private string Yes = "Да";
        private string No = "Нет";

        /// <summary>
        /// The integer values are the Parameter keys matched by the setter. Timeout is fixed at 12,
        /// so IsLog is 10 and IsSetTls, IsLoadLoyalty and IsSendReceipt follow as 13, 14 and 15;
        /// renumbering changes which keys the setter recognises.
        /// </summary>
        private enum SettingsParameter
        {
            BankName = 0,
            Mfo,
            TransactionMode,
            Url,
            CashDeskNumber,
            PaymentMode,
            ShowQrMode,
            PollingInterval,
            DiscountBlock,
            WidthReceiptLine,
            IsLog,
            Timeout = 12,
            IsSetTls,
            IsLoadLoyalty,
            IsSendReceipt
        }

        /// <summary>
        /// Ways the customer's consent is obtained; display names come from GetPaymentModeName and
        /// unknown names parse back to PhoneQr.
        /// </summary>
        private enum PaymentMode
        {
            PhoneQr = 0,
            StaticQr,
            CashDeskQr
        }

        /// <summary>
        /// Where the code or PIN is shown; in ClientDisplay mode it is also sent to the indicator
        /// and the additional display.
        /// </summary>
        private enum ShowQrMode
        {
            CashierDisplay = 0,
            ClientDisplay
        }

        /// <summary>
        /// Each entry pairs a SettingsParameter key with the current field value, an allowed range
        /// or list of choices, and a label; for choice lists the value is the display string, not
        /// the enum.
        /// </summary>
        public OplatiTerminal()
        {
            _parametersDefault = new Parameter[]
            {
                new Parameter((int) SettingsParameter.BankName, BankName, 0, 50, "Название банка"),
                new Parameter((int) SettingsParameter.Mfo, _mfo, 0, 50, "МФО банка"),
                new Parameter((int) SettingsParameter.TransactionMode, BankTerminalHelper.BankTerminalTransactionModeToString(_transactionMode), GetBankTerminalTransactionModeDescriptions(), "Режим работы"),
                new Parameter((int) SettingsParameter.Url, _url, 0, 100, "Адрес сервиса"),
                new Parameter((int) SettingsParameter.Timeout, _timeout, 1, 600, "Время ожид. ответа, сек."),
                new Parameter((int) SettingsParameter.CashDeskNumber, _cashDeskNumber, 0, 50, "Регистрационный номер"),
                new Parameter((int) SettingsParameter.PaymentMode, GetPaymentModeName(_paymentMode), GetPaymentModeNames(), "QR-код"),
                new Parameter((int) SettingsParameter.ShowQrMode, GetShowQrModeName(_showQrMode), GetShowQrModeNames(), "Отображение QR-кода"),
                new Parameter((int) SettingsParameter.PollingInterval, _pollingInterval, 1, 60, "Интервал опроса, сек.", false),
                new Parameter((int) SettingsParameter.DiscountBlock, _isBlockDiscount ? Yes : No, new[] {Yes, No}, "Запрет скидки"),
                new Parameter((int) SettingsParameter.WidthReceiptLine, _widthReceiptLine, 1, 512, "Ширина чека", false),
                new Parameter((int) SettingsParameter.IsLog, _isLog ? Yes : No, new[] {No, Yes}, "Включить логирование"),
                new Parameter((int) SettingsParameter.IsSetTls, _isSetTls ? Yes : No, new[] {No, Yes}, "Включить прот. безоп."),
                new Parameter((int) SettingsParameter.IsLoadLoyalty, _isLoadLoyalty ? Yes : No, new[] {No, Yes}, "Проверять загрузку карты лояльности."),
                new Parameter((int) SettingsParameter.IsSendReceipt, _isSendReceipt? Yes : No, new[] {No, Yes}, "Передавать чек.")
            };
        }

        #region IDevice

    	public string DeviceName => "Oplati";

    	public string DeviceFriendlyName => BankName;

    	/// <summary>
    	/// Only a virtual port is offered; Open ignores the port it receives.
    	/// </summary>
    	public Port DefaultPort => new Port(PortType.Virtual, 1);

		public PortType[] PortTypes { get; } = new[] {PortType.Virtual};

		public Parameter[] Parameters
        {
            get
            {
                return _parametersDefault;
            }
            // Applies each supplied parameter by key, ignoring unknown keys, then rebuilds the API
            // and token managers from the new values. The managers exist only after this setter
            // has run once, and the other methods dereference them without a null check.
            set
            {
                foreach (var parameter in value)
                {
                    switch (parameter.Key)
                    {
                        case (int)SettingsParameter.BankName:
                            BankName = parameter.StringValue;
                            break;
						case (int)SettingsParameter.Mfo:
							_mfo = parameter.StringValue;
							break;
						case (int)SettingsParameter.TransactionMode:
							_transactionMode = BankTerminalHelper.StringToBankTerminalTransactionMode(parameter.StringValue);
							break;
						case (int)SettingsParameter.Url:
							_url = parameter.StringValue;
							break;
						case (int)SettingsParameter.CashDeskNumber:
							_cashDeskNumber = parameter.StringValue;
							break;
						case (int)SettingsParameter.PaymentMode:
							_paymentMode = GetPaymentMode(parameter.StringValue);
							break;
						case (int)SettingsParameter.ShowQrMode:
							_showQrMode = GetShowQrMode(parameter.StringValue);
							break;
						case (int)SettingsParameter.PollingInterval:
							_pollingInterval = parameter.IntValue;
							break;
						// Only the exact Yes string enables the block; any other value leaves
						// discounts allowed.
						case (int)SettingsParameter.DiscountBlock:
							_isBlockDiscount = parameter.StringValue == Yes;
							break;
						case (int)SettingsParameter.WidthReceiptLine:
							_widthReceiptLine = parameter.IntValue;
							break;
						// Unlike DiscountBlock, these flags are on for anything that is not
						// exactly the No string.
						case (int)SettingsParameter.IsLog:
							_isLog = parameter.StringValue != No;
							break;
						case (int)SettingsParameter.Timeout:
							_timeout = parameter.IntValue;
							break;
						case (int)SettingsParameter.IsSetTls:
							_isSetTls = parameter.StringValue != No;
							break;
						case (int)SettingsParameter.IsLoadLoyalty:
							_isLoadLoyalty = parameter.StringValue != No;
							break;
                        case (int)SettingsParameter.IsSendReceipt:
							_isSendReceipt = parameter.StringValue != No;
                            break;
                    }
                }
                // Created after the loop so it sees the final value of every setting, whatever
                // their order in the array.
                _apiManager = new OplatiApiManager(_url, _pollingInterval,  _cashDeskNumber, _timeout, _isSetTls)
                {
                    IsLoging = _isLog
                };
                // ExecuteTransaction refuses to start while the token manager holds an order
                // number or reports IsStartClearOrderNumber. StartClearOrderNumber is called here,
                // again when such a pending state is found, and after any failed transaction.
                _tokenManager = TokenManager.GetManager(_apiManager, _pollingInterval);
                _tokenManager.StartClearOrderNumber();
            }
        }

        /// <summary>
        /// Only marks the device open; all traffic goes through the API manager created in the
        /// Parameters setter.
        /// </summary>
        public void Open(Port port)
        {
            IsOpened = true;
        }

        public void Close()
        {
        }

        /// <summary>
        /// Set by Open; Close leaves it unchanged.
        /// </summary>
        public bool IsOpened { get; private set; }

        #endregion

        #region IDeviceMessage

        public event StatusMessageEventHandler? StatusMessage;

        public event PrintMessageEventHandler? PrintMessage;

		public event StringDataInputedEventHandler? StringDataInputed;

        /// <summary>
        /// Keystrokes are never consumed.
        /// </summary>
        public bool OnKeyDown(char symbol) => false;

        public void CheckMessage()
        {
        }

        public void ClearMessage()
        {
        }

        /// <summary>
        /// Raises StatusMessage with an optional image and code, so a QR bitmap and its text travel
        /// with the message.
        /// </summary>
        private void OnStatusMessage(string message, Image? image = null, string? code = null)
        {
            var e = new MessageEventArgs(message)
            {
                Image = image,
                Code = code
            };
            StatusMessage?.Invoke(this, e);
        }
        /// <summary>
        /// Sends a wait notice as a status message before raising PrintMessage with the report
        /// text.
        /// </summary>
        private void OnPrintMessageInFiscal(string text)
        {
            OnStatusMessage("Ожидайте! Идет печать чека.");
            var e = new MessageEventArgs(text);
            PrintMessage?.Invoke(this, e);
        }

        #endregion

        #region IBankTerminal

		/// <summary>
		/// Returns the same array instance built in the constructor, whatever the port type.
		/// </summary>
		public Parameter[] GetParameters(PortType portType) => Parameters;

		public Parameter[] GetDefaultParameters(PortType portType) => GetParameters(portType);

		/// <summary>
		/// Only PortType.Virtual is supported.
		/// </summary>
		public bool IsPortSupported(PortType portType) => PortTypes.Contains(portType);

		/// <summary>
		/// Each group of three types is accepted only in its matching transaction mode; any other
		/// type returns false.
		/// </summary>
		public bool CanExecuteTransaction(TransactionType transactionType)
        {
            switch (transactionType)
            {
                case TransactionType.Payment:
                case TransactionType.Reversal:
                case TransactionType.Refund:
                    return _transactionMode == BankTerminalTransactionMode.CommunicatesWithOpenRegistr;

                case TransactionType.PaymentByRfidCard:
                case TransactionType.ReversalByRfidCard:
                case TransactionType.RefundByRfidCard:
                    return _transactionMode == BankTerminalTransactionMode.AutonomousWork;

                case TransactionType.PaymentByCapturedCard:
                case TransactionType.ReversalByCapturedCard:
                case TransactionType.RefundByCapturedCard:
                    return _transactionMode == BankTerminalTransactionMode.CapturedCardWork;

                case TransactionType.PaymentByFiscalRfidCard:
                case TransactionType.ReversalByFiscalRfidCard:
                case TransactionType.RefundByFiscalRfidCard:
                    return _transactionMode == BankTerminalTransactionMode.FiscalRfidCardWork;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Runs a payment, reversal or refund and blocks until it finishes. Checks run first:
        /// discount block, then currency, then no pending order. A payment gathers consent
        /// according to _paymentMode, posts with a fresh order number and polls until the status
        /// leaves 0. Reversal and refund send the original payment id to the return call.
        /// DeviceException passes through unchanged, other exceptions are wrapped in one, and a
        /// type in neither group ends in NotSupportedException.
        /// </summary>
        public PaymentParameters? ExecuteTransaction(Money summa, PaymentParameters? paymentParameters, TransactionType transactionType, TransactionInfoParameter[]? extParameters, decimal currencySum, int currencyCode, byte decimalPlace)
        {
            if (_isBlockDiscount)
            {
                // A missing receipt counts as a discount of 0; any positive total discount rejects
                // the payment before the service is contacted.
                if ((decimal)(CashDeskDomainService.GetUniqueInstance().Slots?.CurrentReceipt?.TotalDiscount.DecimalAmount ?? 0) > 0)
                {
                    throw new DeviceException("Чек содержит скидки. Использование типа оплаты запрещено.");
                }
            }

            IsStop = false;
            // Clears earlier scanner input so the phone-QR wait only sees text supplied during
            // this call.
            virtualPortMessage = "";
            if (_currencyId != currencyCode)
            {
                throw new DeviceException("Операция в данной валюте не поддерживается!");
            }

            // A non-empty OrderNumber means an earlier transaction was not cleared; the call
            // restarts clearing and refuses to proceed, so a second order is not started on top of
            // it.
            if (string.IsNullOrEmpty(_tokenManager!.OrderNumber) == false || _tokenManager!.IsStartClearOrderNumber)
            {
                _tokenManager!.StartClearOrderNumber();
                throw new DeviceException("Операция не может быть совершена! Повторите позже!");
            }
            try
            {
                // Receives the replacement token from each API call below.
                string newToken = string.Empty;
                // Shift is set by OpenWorkDay; if it is unset, an empty string is sent.
                var shift = _tokenManager!.Shift ?? "";
                if (transactionType == TransactionType.Payment || transactionType == TransactionType.PaymentByRfidCard ||
                    transactionType == TransactionType.PaymentByCapturedCard || transactionType == TransactionType.PaymentByFiscalRfidCard)
                {
                    string qrCode = string.Empty;
                    // Static mode requests a PIN from the service, shows it, then polls consumer
                    // readiness.
                    if (_paymentMode == PaymentMode.StaticQr)
                    {
                        // Each API call returns a replacement token through the out parameter,
                        // which is stored back so the next call uses it.
                        var res = (_apiManager!).DemandPayment(
                            _tokenManager!.Token, new DemandPaymentRequestDto { PaymentMode = 1 }, out newToken);
                        _tokenManager!.Token = newToken;
                        // In this mode the PIN is what ends up in the returned PaymentParameters.
                        qrCode = res.Pin;

                        if (_showQrMode == ShowQrMode.CashierDisplay)
                        {
                            OnStatusMessage("Код подтверждения [" + res.Pin + "]!");
                        }
                        else
                        {
                            OnStatusMessage("Код подтверждения [" + res.Pin + "]!");
                            // In client display mode the PIN also goes to the additional display
                            // and the indicator.
                            DeviceManager.GetUniqueInstance().IndicatorManager.ShowAddDisplayMessage(null, Environment.NewLine + "Введите код подтверждения в приложении " + Environment.NewLine + Environment.NewLine + res.Pin);
                            DeviceManager.GetUniqueInstance().IndicatorManager.ShowMessage("Код подтверждения", res.Pin ?? "", 0);
                            DeviceManager.GetUniqueInstance().IndicatorManager.ShowMessage(string.Empty, 1);
                        }

                        try
                        {
                            // The loop ends only when the service reports the consumer ready or
                            // Stop is called; there is no time limit.
                            while (true)
                            {
                                // Проверка статуса к
                                if ((_apiManager!).GetConsumerStatus().IsConsumerReady)
                                {
                                    break; // Покупатель подтвердил оплату
                                }

                                OnStatusMessage("Код подтверждения [" + res.Pin + "]! Ожидание ввода от покупателя!");


                                // _pollingInterval * 10 sleeps of 100 ms make one polling
                                // interval. With the default 3, that is 30 IsStop checks over
                                // about 3 seconds, so a stop takes effect within about 100 ms.
                                for (int i = 0; i < _pollingInterval *10; i++)
                                {
                                    if (IsStop)
                                    {
                                        throw new DeviceException(ErrorStopStr);
                                    }
                                    Thread.Sleep(100);
                                }
                            }
                            OnStatusMessage("Покупатель ввел код подтверждения!");
                        }
                        finally
                        {
                            // Runs on success, stop or error, clearing the indicator and showing
                            // the current receipt's info again.
                            DeviceManager.GetUniqueInstance().IndicatorManager.Clear();
                            CashDeskDomainService.GetUniqueInstance().Slots?.CurrentReceipt.ShowIndicatorInfo();
                        }
                    }
                    // Dynamic mode gets QR text from the service and renders it with ZXing to a
                    // 400 by 400 bitmap, which is sent with the status message so it can be
                    // displayed.
                    if (_paymentMode == PaymentMode.CashDeskQr)
                    {
                        var res = (_apiManager!).DemandPayment(_tokenManager!.Token, new DemandPaymentRequestDto { PaymentMode = 2 }, out newToken);
                        _tokenManager!.Token = newToken;
                        qrCode = res.DynamicQr;

                        BarcodeWriter bw = new BarcodeWriter();
                        bw.Format = BarcodeFormat.QR_CODE;
                        bw.Options = new QrCodeEncodingOptions
                        {
                            Height = 400,
                            Width = 400
                        };
                        var bitmap = bw.Write(res.DynamicQr);

                        if (_showQrMode == ShowQrMode.CashierDisplay)
                        {
                            OnStatusMessage("QR-код покупателя!",bitmap, res.DynamicQr);
                        }
                        else
                        {
                            OnStatusMessage("QR-код покупателя!", bitmap, res.DynamicQr);
                            DeviceManager.GetUniqueInstance().IndicatorManager.ShowAddDisplayMessage(bitmap, "Просканируйте QR-код из приложения");
                            DeviceManager.GetUniqueInstance().IndicatorManager.ShowQrMessage(res.DynamicQr, "Просканируйте QR-код из приложения");
                        }

                        try
                        {
                            while (true)
                            {
                                // Проверка статуса к
                                if ((_apiManager!).GetConsumerStatus().IsConsumerReady)
                                {
                                    break; // Покупатель подтвердил оплату
                                }

                                // Resends the same bitmap and QR text with each waiting message.
                                OnStatusMessage("QR-код покупателя! Ожидание сканирования от покупателя!", bitmap, res.DynamicQr);

                                for (int i = 0; i < _pollingInterval *10; i++)
                                {
                                    if (IsStop)
                                    {
                                        throw new DeviceException(ErrorStopStr);
                                    }
                                    Thread.Sleep(100);
                                }
                            }
                            OnStatusMessage("Покупатель просканировал QR-код!");
                        }
                        finally
                        {
                            DeviceManager.GetUniqueInstance().IndicatorManager.Clear();
                            CashDeskDomainService.GetUniqueInstance().Slots?.CurrentReceipt.ShowIndicatorInfo();
                        }
                    }
                    // Phone mode takes the code from the customer's phone: either stored in the
                    // receipt beforehand under QrKey, or scanned into VirtualPort.
                    if (_paymentMode == PaymentMode.PhoneQr)
                    {
                        qrCode = string.Empty;

                        // Tracks whether the code came from the receipt; if so, the scanner wait
                        // and the loyalty check are skipped.
                        var isReceiptQrExisted = false;
                        var rec = CashDeskDomainService.GetUniqueInstance().Slots?.CurrentReceipt;
                        if (rec != null)
                        {
                            // Only a non-empty string under QrKey counts; otherwise the method
                            // waits for scanner input.
                            if (rec.ReceiptEnvironment.ContainsKey(QrKey) && !string.IsNullOrEmpty((string)rec.ReceiptEnvironment[QrKey]))
                            {
                                qrCode = (string)rec.ReceiptEnvironment[QrKey];
                                isReceiptQrExisted = true;
                                // Removing the key means the stored code is used for this payment
                                // attempt only.
                                CashDeskDomainService.GetUniqueInstance().Slots?.CurrentReceipt?.ReceiptEnvironment?.Remove(QrKey);
                            }
                        }

                        if (!isReceiptQrExisted)
                        {
                            OnStatusMessage("Отсканируйте QR-код на телефоне покупателя!");
                            // Polls every 50 ms until VirtualPort supplies text; since the field
                            // was cleared at the start of this call, only input arriving after
                            // that point counts.
                            while (string.IsNullOrEmpty(virtualPortMessage))
                            {
                                if (IsStop)
                                {
                                    throw new DeviceException(ErrorStopStr);
                                }

                                Thread.Sleep(50);
                            }

                            // Strips the literal two-character sequences backslash-r and
                            // backslash-n, not real line breaks.
                            qrCode = virtualPortMessage.Replace("\\r", "").Replace("\\n", "");
                            // If the code resolves to loyalty cards and none of them matches the
                            // card on the receipt (or the receipt has none), the cashier is asked
                            // whether to cancel. Answering yes aborts with the stop message so the
                            // card can be registered first.
                            if (_isLoadLoyalty)
                            {
                                var loyaltyCards = _apiManager!.GetLoyaltyCards(qrCode);
                                if (loyaltyCards.Count > 0)
                                {
                                    // The card code of the receipt's discount client, or null if
                                    // any link in the chain is missing.
                                    var recDiscountCard = CashDeskDomainService.GetUniqueInstance().Slots?.CurrentReceipt?.ReceiptDiscount?.Client?.CardCode;
                                    if (string.IsNullOrEmpty(recDiscountCard) || loyaltyCards.Exists(l => l.CardNumber == recDiscountCard) == false)
                                    {
                                        // Карта клиента не зарегистрирована в чеке, отменяем оплату
                                        if (CashDeskDomainService.GetUniqueInstance().ShowDomainMessage(
                                            MessageType.Question, "Покупатель имеет карту лояльности, которая не зарегистрирована в данном чеке. Желаете отменить оплату для регистрации карты?"))
                                        {
                                            throw new DeviceException(ErrorStopStr);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // A new GUID in N format (32 hex digits, no dashes) becomes the order number.
                    // It is recorded in the token manager before the request, so a failure leaves
                    // it pending until cleared.
                    var guid = Guid.NewGuid();
                    var orderNumber = guid.ToString("N");
                    _tokenManager!.OrderNumber = orderNumber;
                    // Stays 0 if the payment call throws; the value is then never returned because
                    // the exception is rethrown.
                    var transactionId = 0L;
                    try
                    {
                        ReceiptDto? receipt = null;

                        var receipt2 = CashDeskDomainService.GetUniqueInstance().Slots?.CurrentReceipt;
                        var currentCashProfile = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile;
                        var sessionInfo = CashDeskDomainService.GetUniqueInstance().SessionInfo;

                        // A receipt is sent only when one is open and sending is enabled;
                        // otherwise Receipt stays null.
                        if (receipt2 != null && _isSendReceipt)
                        {
                            // Amounts are divided by 100, so a receipt sum of 12345 is sent as
                            // 123.45. The receipt number joins system id, session id and the
                            // receipt's system number with dots.
                            receipt = new ReceiptDto
                            {
                                RegNum = _apiManager!.RegNum,
                                CashierName = receipt2.CashierName,
                                ReceiptNumber = $"{sessionInfo.SystemId}.{sessionInfo.SessId}.{receipt2.SystemNumber:D}",
                                AmountTotal = receipt2.ReceiptSum.DecimalAmount / 100,
                                Items = new List<ReceiptItemDto>(),
                                Payments = new List<ReceiptPaymentDto>()
                            };

                            // Copies the items into a new list before sorting, so the receipt's
                            // own collection keeps its order.
                            var itemList = new List<QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.ReceiptItem>(receipt2.ReceiptItems);
                            itemList.Sort(new ReceiptItemComparer());
                            foreach (var receiptItem in itemList)
                            {
                                // Quantity and Weight counts are divided by 1000, so 1500 becomes
                                // 1.5; other count types are sent unchanged. Services are type 2
                                // and all other items type 1.
                                var item = new ReceiptItemDto
                                {
                                    Name = receiptItem.ShortArticleName,
                                    Price = receiptItem.Price.DecimalAmount / 100,
                                    Cost = receiptItem.Cost.DecimalAmount / 100,
                                    Quantity = (receiptItem.Count.Type == Quantity.QuantityTypes.Quantity || receiptItem.Count.Type == Quantity.QuantityTypes.Weight) ? (decimal)receiptItem.Count.Amount / 1000 : (decimal)receiptItem.Count.Amount,
                                    Barcode = receiptItem.BarCode,
                                    Type = receiptItem.IsService ? 2 : 1,
                                    Discounts = new List<ReceiptModifierDto>()
                                };
                                // A discount entry is added only when the item's total discount is
                                // above zero.
                                if (receiptItem.TotalDiscountSum > new Money(0))
                                {
                                    item.Discounts.Add(new ReceiptModifierDto { Type = 1, Sum = receiptItem.TotalDiscountSum.DecimalAmount / 100 });
                                }
                                receipt.Items.Add(item);
                            }
                            // Bonus payments are left out. Other payments default to type 2. The
                            // checks run in this order and the first match wins: cash becomes 3, a
                            // payment whose card MFO equals this terminal's becomes 1, Stamp
                            // becomes 4, and additional types become 99.
                            foreach (var payment in receipt2.Payments)
                            {
                                var type = 2; // покупка
                                if (!receipt2.IsBonusPaymentType(payment.PaymentType))
                                {
                                    if (payment.PaymentType == CashDeskPaymentType.Cash)
                                    {
                                        type = 3;
                                    }
                                    else if (payment.CardPaymentParameters.MFO == _mfo)
                                    {
                                        type = 1; // карта
                                    }
                                    else if (payment.PaymentType == CashDeskPaymentType.Stamp)
                                    {
                                        type = 4; // чек
                                    }
                                    else if (receipt2.IsAdditionalPaymentType(payment.PaymentType))
                                    {
                                        type = 99; // другой
                                    }

                                    receipt.Payments.Add(new ReceiptPaymentDto
                                    {
                                        Sum = payment.Summa.DecimalAmount / 100,
                                        Type = type,
                                        Name = receipt2.GetPaymentName(payment.PaymentType)
                                    });
                                }
                            }
                            // добавляем платеж по терминалу
                            receipt.Payments.Add(new ReceiptPaymentDto
                            {
                                Sum = summa.DecimalAmount / 100,
                                Type = 1
                            });
                        }

                        // AuthCode carries the scanned phone code only in PhoneQr mode; the other
                        // modes send null and rely on the consent already obtained.
                        var res = (_apiManager!).Payment(
                            _tokenManager!.Token,
                            new PaymentRequestDto
                            {
                                AuthCode = _paymentMode == PaymentMode.PhoneQr ? qrCode : null,
                                OrderNumber = orderNumber,
                                Shift = shift,
                                Sum = summa.DecimalAmount / 100,
                                Receipt = receipt
                            }, out newToken);
                        _tokenManager!.Token = newToken;
                        // The payment id returned here is used for status polling and is reported
                        // back as the transaction id.
                        transactionId = res.PaymentId;

                        OnStatusMessage("Ожидание подтвержения платежа покупателем!");

                        // Status 0 means pending; the loop sleeps a whole polling interval between
                        // queries and ends on any other status.
                        while (res.Status == 0) // Платеж находится в статусе ожидания, так продолжается до наступления любого другого статуса
                        {
                            Thread.Sleep(_pollingInterval * 1000);
                            res = _apiManager!.GetPaymentStatus(transactionId);
                        }

                        // Clears the order number as soon as a final status arrives. Statuses 2, 3
                        // and 4 then throw, and any other final status counts as success.
                        _tokenManager!.ClearOrderNumber();

                        if (res.Status == 2)
                        {
                            throw new DeviceException("Покупатель отказался от платежа!");
                        }

                        if (res.Status == 3)
                        {
                            throw new DeviceException("Недостаточно средств!");
                        }

                        if (res.Status == 4)
                        {
                            throw new DeviceException("Покупатель не подтвердил платеж!");
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure, including a stop or a refused status, is logged and
                        // restarts order-number clearing before the exception reaches the outer
                        // handler.
                        Log.Write(e, this);
                        _tokenManager!.StartClearOrderNumber();
                        throw;
                    }
                    // transactionId is formatted without decimals. The fourth argument carries the
                    // code or PIN gathered above, or an empty string if there is none.
                    return new PaymentParameters(summa, transactionId.ToString("0"), orderNumber, qrCode, _mfo, transactionType);
                }

                if (transactionType == TransactionType.Reversal || transactionType == TransactionType.ReversalByRfidCard || transactionType == TransactionType.ReversalByCapturedCard || transactionType == TransactionType.ReversalByFiscalRfidCard ||
                    transactionType == TransactionType.Refund || transactionType == TransactionType.RefundByRfidCard || transactionType == TransactionType.RefundByCapturedCard || transactionType == TransactionType.RefundByFiscalRfidCard)
                {
                    // The original payment id must parse from ACode as a long; a missing or
                    // non-numeric value stops the operation before any order number is recorded.
                    if (string.IsNullOrEmpty(paymentParameters?.ACode) || !long.TryParse(paymentParameters.ACode, out var originalTransactionId))
                    {
                        throw new DeviceException("Не удается получить данные исходного платежа!");
                    }

                    OnStatusMessage("Выполняется возврат денежных средств!");

                    var guid = Guid.NewGuid();
                    var orderNumber = guid.ToString("N");
                    // As with payments, the order number is recorded before the request, so a
                    // failure leaves it pending until clearing restarts.
                    _tokenManager!.OrderNumber = orderNumber;
                    var transactionId = 0L;
                    try
                    {
                        // Refunds and reversals are handled the same way: one return call with a
                        // new order number and the amount divided by 100, with no status polling
                        // afterwards.
                        var res = (_apiManager!)
                            .ReturnPayment(_tokenManager!.Token, originalTransactionId, new ReversalRequestDto
                            {
                                OrderNumber = orderNumber,
                                Shift = shift,
                                Sum = summa.DecimalAmount / 100
                            }, out newToken);
                        _tokenManager!.Token = newToken;
                        transactionId = res.PaymentId;

                        // Cleared only on success; on failure the catch restarts clearing instead.
                        _tokenManager!.ClearOrderNumber();
                    }
                    catch (Exception e)
                    {
                        Log.Write(e, this);
                        _tokenManager!.StartClearOrderNumber();
                        throw;
                    }
                    // Here the fourth argument is the card number from the original parameters,
                    // where a payment passes its code.
                    return new PaymentParameters(summa, transactionId.ToString("0"), orderNumber, paymentParameters!.CardNumber, _mfo, transactionType);
                }
            }
            catch (DeviceException)
            {
                // DeviceException is rethrown unchanged so its message reaches the caller;
                // anything else is wrapped with its message below.
                throw;
            }
            catch (Exception e)
            {
                throw new DeviceException(e.Message, e);
            }
            // Reached only for transaction types outside both groups.
            throw new NotSupportedException();
        }

        public TransactionInfoParameter[]? GetExtendedParameters(TransactionType transactionType)
        {
            // No extended parameters are requested for any transaction type.
            return Array.Empty<TransactionInfoParameter>();
        }

        /// <summary>
        /// In StaticQr mode, checks whether the consumer is ready. With cashier display, a consumer
        /// who is not ready raises a warning; with client display, an information message is shown
        /// whatever the status. Every exception, including that warning, is rethrown as
        /// DeviceAbortException. Other modes do nothing.
        /// </summary>
        public void CheckExtendedParameters(TransactionInfoParameter[]? extParameters, TransactionType transactionType)
        {

            try
            {
                if (_paymentMode == PaymentMode.StaticQr)
                {
                    var consumerStatusDto = _apiManager!.GetConsumerStatus();
                    if (_showQrMode == ShowQrMode.CashierDisplay)
                    {
                        if (!consumerStatusDto.IsConsumerReady)
                        {
                            throw new DeviceWarning("Покупатель не отсканировал QR-код кассы!");
                        }
                    }
                    else
                    {
                        // This branch shows the message without reading IsConsumerReady.
                        CashDeskDomainService.GetUniqueInstance()
                            .ShowDomainMessage(MessageType.Information, "Покупатель не отсканировал QR-код кассы!");
                    }
                }
            }
            catch (Exception ex)
            {
                throw new DeviceAbortException(ex.Message, ex);
            }


        }

        /// <summary>
        /// Only the currency id is kept; ExecuteTransaction compares it with the requested currency
        /// code.
        /// </summary>
        public void Init(int sareaId, int systemId, int currencyId, int deviceId)
        {
            _currencyId = currencyId;
        }

        public AccountInfo[]? GetAccountsInfo(string cardCode)
        {
            return null;
        }

        public void Stop()
        {
            // Only sets the flag; the waiting loops notice it on their next check.
            IsStop = true;
        }

        public bool IsOfflineMode => false;

        public BankTerminalTransactionMode TransactionMode => _transactionMode;

        public void OfflineAuthorization(string authorizationCode)
        {
        }

        /// <summary>
        /// Keeps only the first non-empty message; later ones are dropped until ExecuteTransaction
        /// resets the field, so a second scan cannot replace the first.
        /// </summary>
        public void VirtualPort(string message)
        {
            if (string.IsNullOrEmpty(message))
                return;
            if (!string.IsNullOrEmpty(virtualPortMessage))
                return;
            virtualPortMessage = message;
        }

        /// <summary>
        /// Sets the shift from the next Z-report number. The shift is sent with every payment and
        /// refund and selects the payments printed by PrintReport.
        /// </summary>
        public void OpenWorkDay()
        {
            string n = CashDeskDomainService.GetUniqueInstance().NextZRepNum;
            if (string.IsNullOrEmpty(n.Trim()) || n.Trim() == "0")
            {
                // The work-day id replaces a Z-report number that is blank or "0".
                n = CashDeskDomainService.GetUniqueInstance().WorkDayId.ToString("");
            } 
            _tokenManager!.Shift = n ?? "";
        }

        public void CloseWorkDay()
        {
            // Closing the day only prints the report for the current shift.
            PrintReport();
        }

        public void CreateClientWithdraw(Money summa)
        {
            // Cash withdrawal always fails.
            throw new DeviceException("Операция выдачи наличных не поддерживается!");
        }

        /// <summary>
        /// Returns text of the form code|message: 0 on success, 1 when a token cannot be fetched, 2
        /// when the connection check fails. Report printing and unknown command ids return an empty
        /// string.
        /// </summary>
        public object ExecuteUserCommand(int commandId, object commandData)
        {
            var result = "";
            switch (commandId)
            {
                case 1:
                    // Получить новый токен
                    try
                    {
                        // Fetches a fresh token directly instead of taking it from a previous
                        // call's out parameter.
                        _tokenManager!.Token = _apiManager!.GetToken();
                        result = "0|Новый токен получен.";
                    }
                    catch (Exception e)
                    {
                        result = "1|Не удалось получить токен.";
                        Log.Write(e, this);
                    }
                    break;
                case 2:
                    // Печать отчета
                    PrintReport();
                    break;
                case 3:
                    // Проверка связи
                    string newToken = string.Empty;
                    try
                    {
                        // Requests reports for shift "-1" only to test the connection; the list is
                        // discarded and only the refreshed token is kept.
                        _apiManager!.GetPaymentReports(_tokenManager!.Token, "-1", out newToken);
                        _tokenManager!.Token = newToken;
                        result = "0|Связь стабильная.";
                    }
                    catch (Exception e)
                    {
                        result = "2|Нет связи.";
                        Log.Write(e, this);
                    }
                    break;
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Offers every transaction mode except ExecuteExternalRequest and MixedOperations as a
        /// setting choice.
        /// </summary>
        private string[] GetBankTerminalTransactionModeDescriptions()
        {
            var result = new List<string>();
            foreach (BankTerminalTransactionMode mode in Enum.GetValues(typeof(BankTerminalTransactionMode)))
            {
                if (BankTerminalTransactionMode.ExecuteExternalRequest != mode &&
                    BankTerminalTransactionMode.MixedOperations != mode)
                {
                    result.Add(BankTerminalHelper.BankTerminalTransactionModeToString(mode));
                }
            }
            return result.ToArray();
        }

        private string GetPaymentModeName(PaymentMode paymentMode)
        {
            switch (paymentMode)
            {
                case PaymentMode.StaticQr:
                    return "QR стат. на кассе";

                case PaymentMode.PhoneQr:
                    return "QR на телефоне";

                case PaymentMode.CashDeskQr:
                    return "QR дин. на кассе";

                default:
                    return "Неизвестный режим";
            }
        }

        /// <summary>
        /// Reverses GetPaymentModeName; any unmatched text, including the unknown-mode name, falls
        /// back to PhoneQr.
        /// </summary>
        private PaymentMode GetPaymentMode(string name)
        {
            switch (name)
            {
                case "QR стат. на кассе":
                    return PaymentMode.StaticQr;

                case "QR на телефоне":
                    return PaymentMode.PhoneQr;

                case "QR дин. на кассе":
                    return PaymentMode.CashDeskQr;

                default:
                    return PaymentMode.PhoneQr;
            }
        }

        /// <summary>
        /// Choices follow enum order: phone, static, cash desk.
        /// </summary>
        private string[] GetPaymentModeNames()
        {
            var result = new List<string>();
            foreach (PaymentMode mode in Enum.GetValues(typeof(PaymentMode)))
            {
                result.Add(GetPaymentModeName(mode));
            }
            return result.ToArray();
        }

        private string GetShowQrModeName(ShowQrMode paymentMode)
        {
            switch (paymentMode)
            {
                case ShowQrMode.CashierDisplay:
                    return "Кассиру";

                case ShowQrMode.ClientDisplay:
                    return "Покупателю";

                default:
                    return "Неизвестный режим";
            }
        }

        /// <summary>
        /// Unmatched names fall back to CashierDisplay.
        /// </summary>
        private ShowQrMode GetShowQrMode(string name)
        {
            switch (name)
            {
                case "Кассиру":
                    return ShowQrMode.CashierDisplay;

                case "Покупателю":
                    return ShowQrMode.ClientDisplay;

                default:
                    return ShowQrMode.CashierDisplay;
            }
        }

        private string[] GetShowQrModeNames()
        {
            var result = new List<string>();
            foreach (ShowQrMode mode in Enum.GetValues(typeof(ShowQrMode)))
            {
                result.Add(GetShowQrModeName(mode));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Builds the shift report from payments with status 1 and hands it to PrintMessage. Any
        /// failure, including the report request, becomes a DeviceAbortException.
        /// </summary>
        private void PrintReport()
        {
            try
            {
                decimal credit = 0;
                decimal debit = 0;
                var resultStr = string.Empty;

                var totalToken = string.Empty;
                var shift = _tokenManager!.Shift ?? "";
                // Requests the current shift's payment list; the returned token replaces the
                // stored one, as with every other call.
                var list = (_apiManager!).GetPaymentReports(_tokenManager!.Token, shift, out totalToken);
                _tokenManager!.Token = totalToken;

                // Each line ends with character 26, which separates lines in the report text.
                resultStr += $"Терминал №: {BankName}{(char)26}";
                resultStr += $"Дата: {DateTime.Now:dd.MM.yyyy HH:mm:ss}{(char)26}";
                // Removes the MFO followed by an underscore wherever it appears in the shift, so a
                // shift of MFO_15 prints as 15.
                resultStr += $"Смена №: {shift.Replace(_mfo+"_", string.Empty)}{(char)26}";
                resultStr += new string('-', _widthReceiptLine) + (char)26;
                foreach (var item in list)
                {
                    // Only entries with status 1 are printed and added to the totals.
                    if (item.Status == 1)
                    {
                        try
                        {
                            // Cuts the paid date at the first dot and replaces T with a space, so
                            // a fractional-seconds part is dropped. With no dot (index -1) or a
                            // dot at index 0, the text is printed unchanged.
                            var index = item.PaidDate.IndexOf(".", StringComparison.Ordinal);
                            var paidDate = item.PaidDate;
                            if (index > 0)
                                paidDate = item.PaidDate.Remove(index).Replace("T", " ");
                            resultStr += $"{paidDate}{(char)26}";
                        }
                        catch (Exception)
                        {
                            resultStr += $"{item.PaidDate}{(char)26}";
                        }
                        resultStr += $"{GetPaymentTypeName(item.PaymentType)}{(char)26}";
                        // Types 3 and 4 are the return types and add to debit; all other types add
                        // to credit.
                        if (item.PaymentType == 3 || item.PaymentType == 4)
                        {
                            debit += item.Sum;
                        }
                        else
                        {
                            credit += item.Sum;
                        }

                        // Pads between id and amount so the line fills _widthReceiptLine: with
                        // width 34, id 12345 and sum 10.50, that gives 34 - 5 - 5 = 24 spaces.
                        resultStr += $"{item.PaymentId:0}{new string(' ', _widthReceiptLine - item.PaymentId.ToString("0").Length - item.Sum.ToString("0.00").Length)}{item.Sum:0.00}{(char)26}";
                        resultStr += new string('-', _widthReceiptLine) + (char)26;
                    }
                }
                resultStr += $"ИТОГ ПО ОПЕРАЦИЯМ{(char)26}";
                // The subtracted 7, 8 and 6 are the lengths of each label with its trailing space,
                // so every total ends at the line width; the last line shows credit minus debit.
                resultStr += $"ОПЛАТА {new string(' ', _widthReceiptLine - 7 - credit.ToString("0.00").Length)}{credit:0.00}{(char)26}";
                resultStr += $"ВОЗВРАТ {new string(' ', _widthReceiptLine - 8 - debit.ToString("0.00").Length)}{debit:0.00}{(char)26}";
                resultStr += $"ИТОГО {new string(' ', _widthReceiptLine - 6 - (credit - debit).ToString("0.00").Length)}{(credit - debit):0.00}{(char)26}";

                if (!string.IsNullOrEmpty(resultStr))
                {
                    OnPrintMessageInFiscal(resultStr);
                }
            }
            catch (Exception e)
            {
                throw new DeviceAbortException(e.Message, e);
            }
        }

        /// <summary>
        /// Names payment types 1 to 4 for the report; any other value gets a generic unknown label.
        /// </summary>
        private string GetPaymentTypeName(int type)
        {
            switch (type)
            {
                case 1:
                    return "Продажа";
                case 2:
                    return "Покупка";
                case 3:
                    return "Возврат продажи";
                case 4:
                    return "Возврат покупки";
                default:
                    return "Неизвестный тип";
            }
        }
    }
}
