/*
 * Wraps a cash-desk Receipt in a class whose calls block until the receipt settles, then return
 * true or false and leave an explanation in LastMessage and LastMessageType. A derived class
 * supplies the Receipt. The constructor first makes sure the shared data holder exists and then
 * refreshes the connections. Most operations follow one pattern: CheckCreated, then ClearError,
 * then a call into Receipt, then a check of DomainMessageFlag and of the receipt's error and
 * question strings, often polled in 100 ms steps. Errors raised by the domain arrive through
 * OnDomainMessageEvent, which sets the flag, so an error from an earlier call cannot fail the next
 * one once ClearError has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using static QuaneRen.MP2003.CashDesk.Globals.CashProfile;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using Device = QuaneRen.MP2003.CashDesk.Globals.CashProfile.Device;
using TxtBinInfo = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.TxtBinInfo;

namespace ScoPlugin.ReceiptWrapper
{
	public abstract class ReceiptWrapperBase
	{
    #region Public properties

	    /// <summary>
	    /// Holds the text of the last failure. The operations below and OnDomainMessageEvent write
	    /// it, and ClearError empties it, so it only describes a call that has just returned false.
	    /// </summary>
	    [Obsolete("Оставлено для обратной совместимости.", false)]
		public string LastMessage { get; protected set; } = "";

	    /// <summary>
	    /// None is set only by ClearError; ToActionMessageType produces each of the other members
	    /// from a domain MessageType. Only Error and ErrorQuestion count as errors, both for
	    /// IsError and in OnDomainMessageEvent.
	    /// </summary>
	    public enum ActionMessageType
		{
			None,
			Info,
			Warning,
			Error,
			Question,
			ErrorQuestion,
			WarningQuestion
		}
		#endregion

		#region Protected properties

		protected SystemType SystemType { get; set; }

		/// <summary>
		/// True once the domain has reported an Error or ErrorQuestion since the last ClearError;
		/// operations read it right after each Receipt call to learn whether that call failed.
		/// </summary>
		protected bool DomainMessageFlag { get; set; }

		/// <summary>
		/// Set to the shared data holder in the constructor if it is still null there.
		/// </summary>
		protected DataHolder ReceiptDataHolder { get; set; }

		/// <summary>
		/// Supplied by the derived class and may be null: CheckCreated turns that into an
		/// MPException, while most read-only properties below answer false, null or 0 instead.
		/// </summary>
		protected abstract Receipt Receipt { get; }

		#endregion

		#region Constructor

		/// <summary>
		/// The order matters: Init runs first because it creates
		/// SharedDataHolder.Instance.DataHolder when missing, and both the fallback assignment and
		/// RefreshConnection read that holder.
		/// </summary>
		protected ReceiptWrapperBase(Hashtable dbParam, SystemType systemType, DomainCommon domainCommon)
		{
			SystemType = systemType;
			Init(dbParam, domainCommon);
			
			if(ReceiptDataHolder == null)
				ReceiptDataHolder = SharedDataHolder.Instance.DataHolder;

			RefreshConnection();
           
            // Both dictionaries are keyed by Guid, start empty and are emptied again each time
            // Open starts a new receipt.
            PaymentParams = new Dictionary<Guid, Common.BaseTypes.Requests.Parameters.PaymentParams>();
            StartPayments = new Dictionary<Guid, bool>();
		}

       	#endregion

        #region Parameter for bits and bytes
        public Dictionary<Guid, Common.BaseTypes.Requests.Parameters.PaymentParams> PaymentParams { get; private set; }

        public Dictionary<Guid, bool> StartPayments{ get; private set; }

	    #endregion

		/// <summary>
		/// Refreshes the shared holder first and then the receipt's own holder; when both are the
		/// same object, that holder is refreshed twice.
		/// </summary>
		public void RefreshConnection()
		{
			SharedDataHolder.Instance.DataHolder.RefreshConnection();
			ReceiptDataHolder?.RefreshConnection();
		}

		/// <summary>
		/// These state checks answer false rather than throwing when there is no Receipt.
		/// </summary>
		public virtual bool IsOpen => Receipt != null && Receipt.IsOpen;
		public virtual bool IsClear => Receipt != null && Receipt.IsClear;

		public virtual bool IsPrintToQrLink
		{
			get => Receipt?.IsPrintToQrLink ?? false;
			set { if (Receipt != null) Receipt.IsPrintToQrLink = value; }
		}
        /// <summary>
        /// Only stored here; Open resets it to null for every new receipt.
        /// </summary>
        public virtual bool? IsNotPrinting { get;  set;}
		/// <summary>
		/// Reports Receipt.IsCancelPaymenting. The wait loops below use this property in their
		/// timeout checks, while their loop conditions read Receipt.IsPaymenting directly.
		/// </summary>
		public virtual bool IsPaymenting => Receipt != null && Receipt.IsCancelPaymenting;
		public virtual bool IsPrinted => Receipt != null && Receipt.IsPrinted;
		public virtual bool IsExitPrinted => Receipt != null && Receipt.IsExitPrinted;
		public virtual bool IsPrinting => Receipt != null && Receipt.IsPrinting;

		public virtual bool IsPaymentMode
		{
			get => Receipt != null && Receipt.IsPaymentMode;
			set { if (Receipt != null) Receipt.IsPaymentMode = value; }
		}
	

		#region Counted Age Limit
		/// <summary>
		/// Unlike AgeLimit, this calls into Receipt with no null check.
		/// </summary>
		public virtual void SetMaxAllNulabelItems()
		{
			Receipt.SetMaxAllNulabelItems();
		}

		public virtual int? AgeLimit
		{
			get => Receipt?.AgeLimit;
			set { if (Receipt != null) Receipt.AgeLimit = value; }
		}
		#endregion

		#region Payment

        /// <summary>
        /// Returns true only if no domain error was flagged and no terminal, printer,
        /// payment-question or receipt-question message appeared before the receipt stopped paying.
        /// isPrintError reports a printer error raised while printing was still in progress.
        /// </summary>
        public virtual bool Payment(CashDeskPaymentType? paymentType, decimal sum, bool isCancel,  bool replay, out bool isPrintError, string certtificateCode = null)
		{
			isPrintError = false;
			CheckCreated();
			ClearError();
			// Cancel path. With a null type, the whole payment mode is cancelled and the loop
			// below does nothing. With a type, each recorded payment is passed to the cancel
			// method for that type with the matching cashier permission, and types other than
			// Cash, Card and Bonus are skipped. replay is not read on this path.
			if (isCancel)
			{
				if (paymentType == null)
					Receipt.CancelPayment();
				foreach (PaymentData item in Receipt.Payments)
				{
					if (paymentType != null)
					{
                        switch (paymentType.Value)
                        {
                            case CashDeskPaymentType.Cash:
                                Receipt.CancelCashPayment(item, CashierPermissions.CashPaymentCancel);
                                break;
                            case CashDeskPaymentType.Card:
                                Receipt.CancelCardPayment(item, CashierPermissions.CardPaymentCancel);
                                break;
                            case CashDeskPaymentType.Bonus:
						        Receipt.CancelBonusPayment(item, CashierPermissions.BonusPaymentCancel);
						        break;
                        }
					}

				}
               
			}
			else
			{
                // With replay set, no payment is sent; the call only waits below for the outcome
                // of a payment already under way.
                if (!replay)
                {
                    var isZeroPayment = false;
                    if (paymentType != null)
                    {
                        Receipt.CurrentPaymentType = paymentType.Value;
                    }

                    // This branch is reached only when paymentType is null, because a non-null
                    // type was just assigned. Example: on a refund receipt whose current type is
                    // already Bonus, calling with a null type sends a zero payment instead of sum.
                    if (Receipt.Type == Receipt.ReceiptType.Refund &&
            Receipt.CurrentPaymentType == CashDeskPaymentType.Bonus)
                    {
                        if (Receipt.CurrentPaymentType != paymentType)
                        {
                            ClearError();
                            Receipt.Payment(new Money(0), null, null, null);
                            if (DomainMessageFlag)
                                return false;
                            isZeroPayment = true;
                        }
                    }

                    // The flag is rechecked here so that a domain error raised while the payment
                    // type was being set stops the call before any money is sent.
                    if (!isZeroPayment)
                    {
                        if (DomainMessageFlag)
                            return false;
                        if (paymentType != null)
                        {
                            Receipt.CurrentPaymentType = paymentType.Value;
                        }
                        // sum is in whole units and Money takes hundredths, so 150.50 becomes
                        // 15050.
                        Receipt.Payment(new Money(sum * 100), null, null, null);
                    }
                }
			}
            // A fixed pause gives the receipt time to start the payment before its state and
            // messages are read.
            Thread.Sleep(500);
			// A certificate code needs the bank terminal manager, which may not exist yet. Each
			// pass sleeps 500 ms before checking it, and the eleventh pass throws, so after the
			// earlier 500 ms pause the wait can last about 6 s.
			if (!string.IsNullOrEmpty(certtificateCode))
			{
                int i = 0;
                do
                {
                    Thread.Sleep(500);
                    i++;
                    if(i > 10)
                        throw new Exception("Не удается получить банковский терминал");
                } while (BankTerminal == null);
                BankTerminal.VirtualPort(certtificateCode);
			}

			var bankTerminalMessage = Receipt.BankTerminalErrorMessage;
			var printMessage = Receipt.PrintErrorInfo;
			var paymentMessage = Receipt.PaymentQuestion;
			var receiptMessage = Receipt.ReceiptErrorQuestionInfo;
		    int z = 0;
            // The loop waits while the receipt is still paying and nothing has been reported; any
            // flag or non-empty message ends it.
            while (!DomainMessageFlag && Receipt.IsPaymenting && string.IsNullOrEmpty(bankTerminalMessage) &&
			       string.IsNullOrEmpty(printMessage) && string.IsNullOrEmpty(paymentMessage) &&
			       string.IsNullOrEmpty(receiptMessage))
			{
                Thread.Sleep(100);
				bankTerminalMessage = Receipt.BankTerminalErrorMessage;
				printMessage = Receipt.PrintErrorInfo;
				paymentMessage = Receipt.PaymentQuestion;
				receiptMessage = Receipt.ReceiptErrorQuestionInfo;
                z++;
                // After about 60 s (600 steps of 100 ms), the call gives up only if neither
                // printing nor IsPaymenting is active. Otherwise it keeps waiting.
                if (z > 600 && !IsPrinting && !IsPaymenting)
                {
                    LastMessage = "Не удается совершить операцию.";
                    return false;
                }

            }
			// When several messages are present, the bank terminal message wins, then the printer
			// error, then the payment question, then the receipt question.
			if (!string.IsNullOrEmpty(printMessage) || !string.IsNullOrEmpty(paymentMessage) ||
			    !string.IsNullOrEmpty(receiptMessage) || !string.IsNullOrEmpty(bankTerminalMessage))
			{
				LastMessageType = ActionMessageType.Error;
				if (!string.IsNullOrEmpty(bankTerminalMessage))
					LastMessage = bankTerminalMessage;
				else if (!string.IsNullOrEmpty(printMessage))
				{
					LastMessage = printMessage;
					// isPrintError is set only if the printer error arrived while the receipt was
					// still printing.
					if (Receipt.IsPrinting)
						isPrintError = true;
				}
				else if (!string.IsNullOrEmpty(paymentMessage))
					LastMessage = $"Ошибка печати чека. {paymentMessage} Если фискальный чек был напечатан, нажмите \"Да\". Если фискальный чек не был напечатан, нажмите \"Нет\".";
				else if (!string.IsNullOrEmpty(receiptMessage))
					LastMessage = receiptMessage;
				return false;
			}
			// Reached when the receipt stopped paying without any message, so the result depends
			// only on whether a domain error was flagged.
			return !DomainMessageFlag;
		}


        /// <summary>
        /// Same as Payment but it never waits for the receipt to finish paying: messages are read
        /// once, right after the terminal step. A cancel request does not send a new
        /// payment.
        /// </summary>
        public virtual bool PaymentNotWhile(CashDeskPaymentType? paymentType, decimal sum, bool isCancel, out bool isPrintError, string certtificateCode = null)
        {
            isPrintError = false;
            CheckCreated();
            ClearError();
            if (isCancel)
            {
                if (paymentType == null)
                    Receipt.CancelPayment();
                foreach (PaymentData item in Receipt.Payments)
                {
                    if (paymentType != null)
                    {
                        switch (paymentType.Value)
                        {
                            case CashDeskPaymentType.Cash:
                                Receipt.CancelCashPayment(item, CashierPermissions.CashPaymentCancel);
                                break;
                            case CashDeskPaymentType.Card:
                                Receipt.CancelCardPayment(item, CashierPermissions.CardPaymentCancel);
                                break;
                            case CashDeskPaymentType.Bonus:
                                Receipt.CancelBonusPayment(item, CashierPermissions.BonusPaymentCancel);
                                break;
                        }
                    }
                }
            }
            else
            {
                // This block runs only when isCancel is false.
                var isZeroPayment = false;
                // Unlike Payment, there is no replay switch here, so a non-cancel call always
                // reaches the payment step below.
                if (paymentType != null)
                {
                    Receipt.CurrentPaymentType = paymentType.Value;
                }

                if (Receipt.Type == Receipt.ReceiptType.Refund &&
        Receipt.CurrentPaymentType == CashDeskPaymentType.Bonus)
                {
                    if (Receipt.CurrentPaymentType != paymentType)
                    {
                        ClearError();
                        Receipt.Payment(new Money(0), null, null, null);
                        if (DomainMessageFlag)
                            return false;
                        isZeroPayment = true;
                    }
                }
          
                if (!isZeroPayment)
                {
                    if (DomainMessageFlag)
                        return false;
                    if (paymentType != null)
                    {
                        Receipt.CurrentPaymentType = paymentType.Value;
                    }
                    // Same conversion as in Payment: the amount is multiplied by 100.
                    Receipt.Payment(new Money(sum * 100), null, null, null);
                }
            }
            Thread.Sleep(500);
            if (!string.IsNullOrEmpty(certtificateCode))
            {
                int i = 0;
                do
                {
                    Thread.Sleep(500);
                    i++;
                    if (i > 10)
                        throw new Exception("Не удается получить банковский терминал");
                } while (BankTerminal == null);
                BankTerminal.VirtualPort(certtificateCode);
            }

            // Messages are read once, about 0.5 s after the payment was sent. If the payment is
            // still running and nothing has been reported yet, the method returns true.
            var bankTerminalMessage = Receipt.BankTerminalErrorMessage;
            var printMessage = Receipt.PrintErrorInfo;
            var paymentMessage = Receipt.PaymentQuestion;
            var receiptMessage = Receipt.ReceiptErrorQuestionInfo;
           
            if (!string.IsNullOrEmpty(printMessage) || !string.IsNullOrEmpty(paymentMessage) ||
                !string.IsNullOrEmpty(receiptMessage) || !string.IsNullOrEmpty(bankTerminalMessage))
            {
                LastMessageType = ActionMessageType.Error;
                if (!string.IsNullOrEmpty(bankTerminalMessage))
                    LastMessage = bankTerminalMessage;
                else if (!string.IsNullOrEmpty(printMessage))
                {
                    LastMessage = printMessage;
                    if (Receipt.IsPrinting)
                        isPrintError = true;
                }
                else if (!string.IsNullOrEmpty(paymentMessage))
                    LastMessage = $"Ошибка печати чека. {paymentMessage} Если фискальный чек был напечатан, нажмите \"Да\". Если фискальный чек не был напечатан, нажмите \"Нет\".";
                else if (!string.IsNullOrEmpty(receiptMessage))
                    LastMessage = receiptMessage;
                return false;
            }
            return !DomainMessageFlag;
        }

        /// <summary>
        /// Reads the four message sources once, without waiting and without ClearError, and uses
        /// the same priority as Payment. When nothing is pending it returns false and leaves
        /// LastMessage and LastMessageType unchanged.
        /// </summary>
        public bool GetPaymentError()
        {
		    var isError = false;
                var bankTerminalMessage = Receipt.BankTerminalErrorMessage;
                var printMessage = Receipt.PrintErrorInfo;
                var paymentMessage = Receipt.PaymentQuestion;
                var receiptMessage = Receipt.ReceiptErrorQuestionInfo;
                if (!string.IsNullOrEmpty(printMessage) || !string.IsNullOrEmpty(paymentMessage) ||
                    !string.IsNullOrEmpty(receiptMessage) || !string.IsNullOrEmpty(bankTerminalMessage))
                {
                    isError = true;
                    LastMessageType = ActionMessageType.Error;
                    if (!string.IsNullOrEmpty(bankTerminalMessage))
                        LastMessage = bankTerminalMessage;
                    else if (!string.IsNullOrEmpty(printMessage))
                        LastMessage = printMessage;
                    else if (!string.IsNullOrEmpty(paymentMessage))
                        LastMessage = $"Ошибка печати чека. {paymentMessage} Если фискальный чек был напечатан, нажмите \"Да\". Если фискальный чек не был напечатан, нажмите \"Нет\".";
                    else if (!string.IsNullOrEmpty(receiptMessage))
                        LastMessage = receiptMessage;
                }
            return isError;
        }

        /// <summary>
        /// Same as GetPaymentError but ignores the bank terminal message, so a terminal-only error
        /// makes it return false.
        /// </summary>
        public bool GetPrintingError()
        {
            var isError = false;
          
            var printMessage = Receipt.PrintErrorInfo;
            var paymentMessage = Receipt.PaymentQuestion;
            var receiptMessage = Receipt.ReceiptErrorQuestionInfo;
            if (!string.IsNullOrEmpty(printMessage) || !string.IsNullOrEmpty(paymentMessage) ||
                 !string.IsNullOrEmpty(receiptMessage) )
            {
                isError = true;
                LastMessageType = ActionMessageType.Error;
                if (!string.IsNullOrEmpty(printMessage))
                    LastMessage = printMessage;
                else if (!string.IsNullOrEmpty(paymentMessage))
                    LastMessage = $"Ошибка печати чека. {paymentMessage} Если фискальный чек был напечатан, нажмите \"Да\". Если фискальный чек не был напечатан, нажмите \"Нет\".";
                else if (!string.IsNullOrEmpty(receiptMessage))
                    LastMessage = receiptMessage;
            }
            return isError;
        }

        /// <summary>
        /// The messages are read before ClearError runs, so a question already pending stops the
        /// wait at once and is reported. The loop ends when the receipt is printed or closed, when
        /// a message appears or when a domain error is flagged.
        /// </summary>
        public virtual bool Print(out bool isPrintError)
		{
			isPrintError = false;
			var printMessage = Receipt.PrintErrorInfo;
			var paymentMessage = Receipt.PaymentQuestion;
			var receiptMessage = Receipt.ReceiptErrorQuestionInfo;
		    ClearError();
            int i = 0;
            while (!DomainMessageFlag && !Receipt.IsPrinted && IsOpen && string.IsNullOrEmpty(printMessage) &&
			       string.IsNullOrEmpty(paymentMessage) && string.IsNullOrEmpty(receiptMessage))
			{
			    Thread.Sleep(100);
				printMessage = Receipt.PrintErrorInfo;
				paymentMessage = Receipt.PaymentQuestion;
				receiptMessage = Receipt.ReceiptErrorQuestionInfo;
			    i++;
			    // Uses the same 60 s limit as Payment, and again gives up only when neither
			    // printing nor IsPaymenting is active.
			    if (i > 600 && !IsPrinting && !IsPaymenting)
			    {
			        LastMessage = "Не удается напечатать чек.";
			        return false;
			    }

            }
			if (!string.IsNullOrEmpty(printMessage) || !string.IsNullOrEmpty(paymentMessage) ||
			    !string.IsNullOrEmpty(receiptMessage))
			{
				LastMessageType = ActionMessageType.Error;
				if (!string.IsNullOrEmpty(printMessage))
				{
					LastMessage = printMessage;
					if (Receipt.IsPrinting)
						isPrintError = true;
				}
				else if (!string.IsNullOrEmpty(paymentMessage))
					LastMessage =
						$"Ошибка печати чека. {paymentMessage} Если фискальный чек был напечатан, нажмите \"Да\". Если фискальный чек не был напечатан, нажмите \"Нет\".";
				else if (!string.IsNullOrEmpty(receiptMessage))
					LastMessage = receiptMessage;
				return false;
			}
			// Returns true when the receipt was printed or closed and no domain error was flagged.
			return !DomainMessageFlag;
		}

		/// <summary>
		/// Answers only the first pending message, checked in the order printer error, payment
		/// question, receipt question. result becomes YES or NO for the payment question and is
		/// passed through unchanged for the others; with nothing pending it does nothing.
		/// </summary>
		public virtual void ResetReceiptError(bool result = false)
		{
			if (!string.IsNullOrEmpty(Receipt.PrintErrorInfo))

				Receipt.ResetPrintErrorInfo(result);
			else if (!string.IsNullOrEmpty(Receipt.PaymentQuestion))
				Receipt.ResetPaymentQuestion(result ? PaymentQuestionAction.YES : PaymentQuestionAction.NO);
			else if (!string.IsNullOrEmpty(Receipt.ReceiptErrorQuestionInfo))
				Receipt.ResetReceiptErrorQuestionInfo(result);
		}

        /// <summary>
        /// The getter requires a receipt through CheckCreated; the setter writes to Receipt
        /// directly.
        /// </summary>
        public virtual CashDeskPaymentType PaymentType
        {
            get
            {
                CheckCreated();
                return Receipt.CurrentPaymentType;
            }
            set
            {
                Receipt.CurrentPaymentType = value;
            }
        }

        public virtual Money SumForPayment => Receipt.SumForPayment;

        /// <summary>
        /// Joins the session id with the receipt's system number padded to four digits and parses
        /// the result: SessId 12 and SystemNumber 7 give "120007", which is 120007. If reading the
        /// session info throws, a new SessionInfo is used instead. int.Parse throws
        /// OverflowException once the joined digits exceed int.MaxValue.
        /// </summary>
        public int GetTarsactionId()
        {
            var info = new SessionInfo();
            try {
                info = Receipt.DomainCommon.SessionInfo;
            }
            catch (Exception) {}
            return int.Parse($"{info.SessId}{Receipt.SystemNumber:0000}");
        }
        #endregion

        #region Open or add or cancel Receipt
        public bool AddReceiptItem(string code ) 
        {
            CheckCreated();
            ClearError();
            // A scan made in payment mode before anything was paid or refunded leaves payment
            // mode, so the item can be added. Once any payment exists the receipt stays in payment
            // mode.
            if (Receipt.IsPaymentMode)
            {
                if (Receipt.Payments.Length == 0 && Receipt.RefundPayments.Length == 0)
                {
                    Receipt.CancelPayment();
                }
            }
            var result = Receipt.AddReceiptItem(code, new Device(), null, false, true);

            // Item-info mode is switched off after every add, whether the add succeeded or not.
            if (Receipt.IsReceiptItemInfoMode)
			{
				Receipt.IsReceiptItemInfoMode = false;
            }

			// A domain error wins over the receipt's own result and keeps its message. The generic
			// "unknown error" text is used only when the add failed with no domain message.
			if (result && !DomainMessageFlag)
				return true;
			if (DomainMessageFlag)
				return false;
			if (!result)
			{
				LastMessageType = ActionMessageType.Error;
				LastMessage = "Неизвестная ошибка";
			}
			return result;
		}


        /// <summary>
        /// Marks exactly the items whose ItemId is a key. Example: {5: 2} makes item 5 current with
        /// quantity 2, and every other item becomes not current with a null CurrentQty.
        /// </summary>
        public void SetCurrentItem(Dictionary<int, Quantity> indexes)
        {
            foreach (var item in ReceiptItems)
            {
                item.IsCurrent = indexes.ContainsKey(item.ItemId);
                item.CurrentQty = item.IsCurrent ? indexes[item.ItemId] : new Quantity?();
            }
        }

        /// <summary>
        /// Returns false without asking the receipt when it is not open.
        /// </summary>
        public bool ContainsSi(string barcode)
        {
            return Receipt.IsOpen && Receipt.ContainsSi(barcode);
        }

        public bool ContainsUkz(string barcode)
        {
            return Receipt.IsOpen && Receipt.ContainsUkz(barcode);
        }
        /// <summary>
        /// Same flow as the single-argument overload, but also passes the quantity to
        /// Receipt.AddReceiptItem.
        /// </summary>
        public bool AddReceiptItem(string code, Quantity qty)
		{
			CheckCreated();
			ClearError();

		    if (Receipt.IsPaymentMode)
		    {
		        if (Receipt.Payments.Length == 0 && Receipt.RefundPayments.Length == 0)
		        {
		            Receipt.CancelPayment();
		        }
		    }

            bool result = Receipt.AddReceiptItem(code, new Device(), null, false, true, qty);

            if (Receipt.IsReceiptItemInfoMode)
                Receipt.IsReceiptItemInfoMode = false;

            if (result && !DomainMessageFlag)
                return true;
            if (DomainMessageFlag)
                return false;
            if (!result)
            {
                LastMessageType = ActionMessageType.Error;
                LastMessage = "Неизвестная ошибка";
            }
            return result;
        }

        /// <summary>
        /// Throws MPException when receipt opening is blocked, when a receipt is already open, or
        /// when Receipt.Open raises a domain error, in which case the exception carries that error
        /// text.
        /// </summary>
        public virtual void Open()
        {
            if (CashDeskDomainService.GetUniqueInstance().IsBlockReceiptOpening)
            {
                throw new MPException("Нужно закрыть смену!");
            }
            if (!IsOpen)
            {
                ClearError();
                Receipt.Open();
                if (DomainMessageFlag)
                    throw new MPException(LastMessage);
                // Per-receipt state is reset only after a successful open, so a failed open leaves
                // the previous values in place.
                IsNotPrinting = null;
                PaymentParams.Clear();
                StartPayments.Clear();
            }
            else
            {
                throw new MPException("Чек уже открыт!");
            }
        }

        public int GetQtyItems( out int qtySi, out int qtyUkz)
        {
            return Receipt.GetQtyItems(out qtySi, out qtyUkz);
        }

        /// <summary>
        /// Uses the receipt's own print manager when one can be reached and the global
        /// DeviceManager one otherwise. It answers true when there is no primary printer.
        /// </summary>
        public bool CheckQtyItems(int allQty, int qtySi, int qtyUkz)
        {
            return (Receipt?.DomainCommon?.DeviceManager?.PrintManager ?? DeviceManager.GetUniqueInstance().PrintManager)?.PrimaryPrinter?.CheckSizeReceipt(allQty, qtyUkz, qtySi) ?? true;
        }
        
        public virtual bool AddDiscountCard(string code)
        {
            CheckCreated();
            ClearError();
            // As with items, adding a card in payment mode before anything was paid leaves payment
            // mode first.
            if (Receipt.IsPaymentMode)
            {
                if (Receipt.Payments.Length == 0 && Receipt.RefundPayments.Length == 0)
                {
                    Receipt.CancelPayment();
                }
            }
            var result = Receipt.LoadDiscountCard(code, new Device(), false);
            if (result && !DomainMessageFlag)
                return true;
            if (DomainMessageFlag)
                return false;
            if (!result)
            {
                LastMessageType = ActionMessageType.Error;
                LastMessage = "Неизвестная ошибка";
            }
            // Every path except full success returns false.
            return false;
        }

        /// <summary>
        /// Returns false only when cancelling the discount raised a domain error.
        /// </summary>
        public virtual bool DeleteDiscountCard()
        {
            CheckCreated();
            ClearError();
            Receipt.CancelDiscount();
            if (DomainMessageFlag)
                return false;
            return true;
        }
        /// <summary>
        /// Cancels with no cancel reason.
        /// </summary>
        public virtual bool CancelReceiptItem(int itemId)
        {
            return CancelReceiptItem(itemId, null);
        }

        public virtual bool CancelReceiptItem(string code)
		{
			CheckCreated();
			ClearError();
			// Only the first item that is not yet cancelled and has this barcode is cancelled;
			// duplicates stay. Any earlier CancelReason is cleared first.
			foreach (var item in Receipt.ReceiptItems)
			{
				if(item.IsCancel || !item.BarCode.Equals(code)) continue;
                Receipt.CancelReason = null;
				item.Cancel();
				if (DomainMessageFlag)
					return false;
				return true;
			}
			LastMessageType = ActionMessageType.Error;
			LastMessage = "Товар не найден";
			return false;
		}

		/// <summary>
		/// Returns false with an error message when no item has the given id.
		/// </summary>
		internal virtual bool CancelReceiptItem(int itemId, TxtBinInfo txtBinInfo)
		{
			CheckCreated();
			ClearError();
            // CancelReason is set just before item.Cancel, so each cancel carries the reason given
            // here, which may be null.
            for (int i = 0; i < Receipt.ReceiptItems.Length; i++)
			{
				Receipt.ReceiptItem item = Receipt.ReceiptItems[i];

                if (item.ItemId == itemId)
				{
                    Receipt.CancelReason = txtBinInfo; 
				    item.Cancel();
					if (DomainMessageFlag)
						return false;
					return true;

				}
            }
			LastMessageType = ActionMessageType.Error;
			LastMessage = "Товар не найден";
			return false;
        }
		#region Cancel Receipt
		/// <summary>
		/// Repeats the cancel until the receipt is closed. isQuestion is set when the failure is a
		/// payment or receipt question that needs a Yes/No answer through ResetReceiptError.
		/// </summary>
		public virtual bool CancelReceipt(out bool isQuestion)
		{
			isQuestion = false;
			CheckCreated();
            int i = 0;
			ClearError();
            while (Receipt.IsOpen)
            {
                Receipt.CancelReason = null;
                // A cancel rejected by the receipt is treated as a domain error, which ends the
                // wait and the loop below.
                if (!Receipt.CancelReceipt())
                    DomainMessageFlag = true;
                var bankTerminalMessage = Receipt.BankTerminalErrorMessage;
                var printMessage = Receipt.PrintErrorInfo;
                var paymentMessage = Receipt.PaymentQuestion;
                var receiptMessage = Receipt.ReceiptErrorQuestionInfo;
                var u = 0;
                while (!DomainMessageFlag && Receipt.IsPaymenting && string.IsNullOrEmpty(bankTerminalMessage) &&
                       string.IsNullOrEmpty(printMessage) && string.IsNullOrEmpty(paymentMessage) &&
                       string.IsNullOrEmpty(receiptMessage))
                {
                    Thread.Sleep(100);
                    bankTerminalMessage = Receipt.BankTerminalErrorMessage;
                    printMessage = Receipt.PrintErrorInfo;
                    paymentMessage = Receipt.PaymentQuestion;
                    receiptMessage = Receipt.ReceiptErrorQuestionInfo;
                    u++;
                    // The inner wait gives up after about 30 s (300 steps of 100 ms), but only
                    // when neither printing nor IsPaymenting is active.
                    if (u > 300 && !IsPrinting && !IsPaymenting)
                    {
                        LastMessage = "Не удается отменить чек";
                        return false;
                    }

                }
                if (!string.IsNullOrEmpty(printMessage) || !string.IsNullOrEmpty(paymentMessage) ||
                    !string.IsNullOrEmpty(receiptMessage) || !string.IsNullOrEmpty(bankTerminalMessage))
                {
                    LastMessageType = ActionMessageType.Error;
                    if (!string.IsNullOrEmpty(bankTerminalMessage))
                        LastMessage = bankTerminalMessage;
                    else if (!string.IsNullOrEmpty(printMessage))
                        LastMessage = printMessage;
                    else if (!string.IsNullOrEmpty(paymentMessage))
                    {
                        LastMessage =
                            $"Ошибка печати чека. {paymentMessage} Если фискальный чек был напечатан, нажмите \"Да\". Если фискальный чек не был напечатан, нажмите \"Нет\".";
                        isQuestion = true;
                    }
                    else if (!string.IsNullOrEmpty(receiptMessage))
                    {
                        LastMessage = receiptMessage;
                        isQuestion = true;
                    }

                    return false;
                }
                // Returns false here.
                if (DomainMessageFlag)
                    return !DomainMessageFlag;

                Thread.Sleep(100);
                i++;
                // The outer attempt count also gives up after 300 passes, only when nothing is
                // printing or paying.
                if (i > 300 && !IsPrinting && !IsPaymenting)
                {
                    LastMessage = "Не удается отменить чек";
                    return false;
                }
                               
            }

            return !DomainMessageFlag;
		}
		#endregion



        /// <summary>
        /// Both refund helpers do nothing when there is no receipt.
        /// </summary>
        public void ClearRefundItems()
        {
            Receipt?.ClearRefundItems();
        }

        public void SetMaxAllRefundItems()
        {
            Receipt?.SetMaxAllRefundItems();
        }

        #endregion

        #region СheckProperties

        /// <summary>
        /// The cast to long drops any fraction toward zero, so 1234.99 becomes 1234. The other sums
        /// below are handled the same way.
        /// </summary>
        public virtual decimal ReceiptSum => (long) Receipt.ReceiptSum.DecimalAmount;

        /// <summary>
        /// Expands each message mask with its tags and joins the resulting lines with new lines. A
        /// barcode line adds a separator but no text. A message that fails to parse contributes the
        /// exception text instead, so the others are still shown.
        /// </summary>
        public virtual string PaymentWindowMessages
		{
			get
			{
				var result = string.Empty;
				foreach (MessageService.MessageInfo info in Receipt.PaymentWindowMessages)
				{
					try
					{
						var msp = new TextMaskParser(info.Mask);
						foreach (MaskStringInfo mStr in msp.GetStringsInfo(info.Tags))
						{
							if (!string.IsNullOrEmpty(result))
								result += Environment.NewLine;
							if (!mStr.IsBarcode)
								result += mStr.Text;
						}
					}
					catch (Exception ex)
					{
						if (!string.IsNullOrEmpty(result))
							result += Environment.NewLine;
						result += ex.Message;
					}
				}
				return result;
			}
		}

		public virtual decimal ReceiptTotalDiscountSum => (long) Receipt.TotalDiscount.DecimalAmount;

        public virtual decimal RestSum => (long) Receipt.RestSum.DecimalAmount;

        public virtual decimal ChangeSum => (long) Receipt.ChangeSum.DecimalAmount;

        public virtual decimal PaymentedSum => (long) Receipt.PaymentedSum.DecimalAmount;

        public virtual string Unc => Receipt.ReceiptBarcode;

        public virtual decimal BonusPaymentSum => (long) Receipt.BonusPaymentSum.DecimalAmount;

        /// <summary>
        /// 0 when there is no receipt or item array.
        /// </summary>
        public virtual int CountReceiptItems => Receipt?.ReceiptItems?.Length ?? 0;

        public virtual bool NeedPrintWarranty => Receipt.NeedPrintWarranty;

        public virtual Receipt BaseReceipt => Receipt;

        public virtual Dictionary<Guid,object> ReceiptEnvironment => Receipt.ReceiptEnvironment;

        #region Discount Card

        public virtual string DiscountClientName => Receipt?.ReceiptDiscount?.Client?.ClientName;

        public virtual string DiscountCardCode => Receipt?.ReceiptDiscount?.Client?.CardCode;

        public virtual string DiscountGrpName => Receipt?.ReceiptDiscount?.Client?.ClientGroup?.ClientGroupName;

        public virtual string DiscountClientEmail => Receipt?.ClientEmail;

        /// <summary>
        /// These discount values are null when there is no receipt, discount or client;
        /// IsDiscCartPaymented is false in that case.
        /// </summary>
        public virtual decimal? ClientBonusSumma => Receipt?.ReceiptDiscount?.Client?.ClientBonusSumma.DecimalAmount;
        public virtual bool IsDiscCartPaymented => Receipt?.ReceiptDiscount?.Client?.DCardIsPayment ?? false;

        public virtual decimal? RestBonusPayment => Receipt?.RestBonusPayment.DecimalAmount;

        public virtual int? DiscountClientId => Receipt?.ReceiptDiscount?.Client?.ClientId;

        public virtual Receipt.ReceiptItem CurentReceiptItem => Receipt?.CurrentReceiptItem;

        public virtual Receipt.ReceiptItem[] ReceiptItems => Receipt?.ReceiptItems;

        /// <summary>
        /// Copies the refund items into a new array.
        /// </summary>
        public virtual Receipt.OfflineReceiptItem[] RefundReceiptItems => Receipt?.RefundReceiptItems?.ToList().ToArray();

        /// <summary>
        /// Keeps only the refund items whose SelectedCount is not empty.
        /// </summary>
        public virtual Receipt.OfflineReceiptItem[] RefundReceiptSelectedItems => Receipt?.RefundReceiptItems?.Where(r => !r.SelectedCount.IsEmpty).ToList().ToArray();

        public virtual PaymentData[] Payments => Receipt?.Payments;

        public virtual PaymentData[] RefundPayments => Receipt?.RefundPayments;

        public virtual Receipt.ReceiptType? ReceiptType => Receipt?.Type;

        #endregion 

        #region BankTerminal

        public virtual bool IsRefundSelected { get; set; }

		public string BankTerminalCode => Receipt?.BankTerminalStatusCode;
		public string ReceiptBarcode => Receipt?.ReceiptBarcode;

		public string BankTerminalMessage => Receipt?.BankTerminalStatusMessage;

		/// <summary>
		/// Null when there is no receipt or its bank terminal manager is empty; Payment polls this
		/// before sending a certificate code.
		/// </summary>
		public DeviceManager.MPBankTerminalManager BankTerminal => (Receipt != null && !Receipt.IsEmptyBankTerminalManager) ? Receipt.BankTerminalManager : null;
        #endregion
        #endregion

		public ActionMessageType LastMessageType { get; protected set; }

		internal DomainCommon DomainCommon { get; set; }

		/// <summary>
		/// Only Error and ErrorQuestion are recorded: they set DomainMessageFlag, LastMessage and
		/// LastMessageType and call SetBreakByError. Info, warning and question messages are
		/// ignored, and a type ToActionMessageType cannot map throws MPException.
		/// </summary>
		internal void OnDomainMessageEvent(object sender, DomainCommon.MessageEventArgs arg)
		{
			var messageType = ToActionMessageType(arg.MessageType);
			switch (messageType)
			{
				case ActionMessageType.Error:
				case ActionMessageType.ErrorQuestion:
					DomainMessageFlag = true;
					LastMessage = arg.Message;
					LastMessageType = messageType;
					DomainCommon.SetBreakByError();
					break;
			}
		}

		/// <summary>
		/// Also empties DomainCommon.LastMessage when DomainCommon is set.
		/// </summary>
		internal void ClearError()
		{
			DomainMessageFlag = false;
			LastMessage = string.Empty;
			LastMessageType = ActionMessageType.None;
			if (DomainCommon != null)
			{
				DomainCommon.LastMessage = string.Empty;
			}
		}

		internal bool IsError => LastMessageType == ActionMessageType.Error ||
		                         LastMessageType == ActionMessageType.ErrorQuestion;

		/// <summary>
		/// Throws MPException instead of returning null when no item has this id.
		/// </summary>
		protected Receipt.ReceiptItem GetCashDeskReceiptItem(int itemId)
		{
			CheckCreated();
			for (int i = 0; i < Receipt.ReceiptItems.Length; i++)
			{
				Receipt.ReceiptItem item = Receipt.ReceiptItems[i];
				if (item.ItemId == itemId)
				{
					return item;
				}
			}
			throw new MPException("Товар не найден");
		}


	

		/// <summary>
		/// Derived classes may override this; the base version only checks that a Receipt exists.
		/// </summary>
		protected virtual void CheckCreated()
		{
			if (Receipt == null)
				throw new MPException("Невозможно открыть чек");
		}


		protected abstract void SetReceiptToNull();

		#region Init

		protected void Init(Hashtable dbParam, DomainCommon domainCommon)
		{
			// The lock makes concurrent constructors create the shared data holder at most once.
			lock (SharedDataHolder.Guard)
			{
				// When no parameters are passed, the connection parameters are loaded through
				// RDMSCommon.
				if (dbParam == null)
					dbParam = RDMSCommon.LoadConnectionParams();

				if (SharedDataHolder.Instance.DataHolder == null)
					SharedDataHolder.Instance.InitDataHolder(dbParam);
			}
		}

		/// <summary>
		/// Maps each domain message type to the matching ActionMessageType; any other value throws
		/// MPException with the type in the text.
		/// </summary>
		protected static ActionMessageType ToActionMessageType(MessageType messageType)
		{
			switch (messageType)
			{
				case MessageType.Error:
					return ActionMessageType.Error;
				case MessageType.ErrorQuestion:
					return ActionMessageType.ErrorQuestion;
				case MessageType.Info:
					return ActionMessageType.Info;
				case MessageType.Question:
					return ActionMessageType.Question;
				case MessageType.Warning:
					return ActionMessageType.Warning;
				case MessageType.WarningQuestion:
					return ActionMessageType.WarningQuestion;
				default:
					throw new MPException($"Неизвестный тип сообщения {messageType}");
			}
		}
		#endregion
    }
}
