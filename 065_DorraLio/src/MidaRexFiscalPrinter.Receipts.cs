/*
 * Runs a receipt through the fiscal printer's driver service, from start to finish. BeginReceipt
 * builds a request object for the chosen receipt type and stores it in an instance field;
 * EndReceipt adds header text, payments, comments and footers to that stored request, sends it,
 * and returns the receipt's uid and number. CancelReceipt ends the cycle without sending anything.
 * The calls must come in the order Begin, then End or Cancel, because EndReceipt refuses to run
 * unless _receiptType has a value. Every driver call runs under the _sync lock, and errors come
 * back as FiscalPrinterException, or as LostConnectException from EndReceipt.
 */
namespace DorraLio
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Threading;
    using JalveVik;
    using JalveVik.Model.Enum;
    using JalveVik.Model.Request;
    using JalveVik.Model.Response;
    using QuaneRen.Devices;
    using QuaneRen.Devices.Printers;
    using QuaneRen.Globals;
    using QuaneRen.Globals.Units;
    using QuaneRen.MP2003.CashDesk.CashDeskSys;
    using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
    using QuaneRen.MP2003.Globals.CashDesk;
    using ZXing;
    using ZXing.QrCode;

    public partial class MidaRexFiscalPrinter : IPcsFiscalPrinter
    {
        /// <summary>
        /// When reconnect is true, closes and reopens the connection on _port, then checks the
        /// service. Any failure comes back to the caller as a FiscalPrinterException with the same
        /// message.
        /// </summary>
        public void Reset(bool reconnect)
        {
            try
            {
                if (reconnect)
                {
                    // Errors from Close are swallowed so that Open still runs, even when the old
                    // connection is already broken.
                    try
                    {
                        this.Close();
                    }
                    catch (Exception)
                    {
                    }
                    this.Open(this._port);
                }
                // The service check runs under _sync, so it cannot interleave with a receipt being
                // built or sent on another thread.
                lock (this._sync)
                {
                    this._driverManager.CheckService();
                }
            }
            catch (Exception exception)
            {
                throw new FiscalPrinterException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Looks up a receipt by its unc and returns its uid, with its number in recNumber. If the
        /// service returns no response, both the uid and recNumber are null.
        /// </summary>
        public string FindReceipt(ReceiptType type, string unc, out string recNumber)
        {
            recNumber = null;
            string uid = null;
            try
            {
                lock (this._sync)
                {
                    var response = this._driverManager.Service.FindReceipt(unc, 10);
                    uid = response?.Uid;
                    // The response number is cast to int and formatted with no decimals, so a
                    // number of 42 gives "42".
                    recNumber = response != null ? ((int) response.Number).ToString("0") : null;
                }
                return uid;
            }
            catch (Exception exception)
            {
                // The null-coalescing keeps the wrapped message from being null.
                throw new FiscalPrinterException(exception.Message ?? "", exception);
            }
        }

        /// <summary>
        /// Starts a receipt by building the request that EndReceipt will later complete and send.
        /// The previous open receipt is not checked; the new type replaces it.
        /// </summary>
        public void BeginReceipt(ReceiptType type, int cashNum, int systemRecNum, string comment, string recNum, string unc)
        {
            // Precondition: outside master mode, the working session must already be open, or
            // nothing is built.
            if (!this._masterMod && !this.SessionOpened)
            {
                throw new FiscalPrinterException("Рабочий день на ПКС не открыт.");
            }
            try
            {
                lock (this._sync)
                {
                    // Both calls run before any request is built. ClearInfo runs again inside the
                    // restaurant branch.
                    this.CheckRestaurantNotSendInfo();
                    this.ClearInfo();
                    switch (type)
                    {
                        case ReceiptType.Sale:
                            // A sale takes one of two shapes. In restaurant mode it is a
                            // PayOrderReqInfo tied to the current restaurant receipt's order
                            // number; otherwise it is a NewSaleReqInfo with the cashier, the
                            // currency and empty item and payment lists.
                            if (this._restaurantMode)
                            {
                                RestaurantReceipt curreceipt = CashDeskDomainService.GetUniqueInstance().Restaurant?.CurrentReceipt;
                                this.ClearInfo();
                                // The order starts as jsonOnly. Only the QR-link branch below
                                // changes PrintType, and EndReceipt shows a QR image only when
                                // PrintType is not jsonOnly.
                                _payOrder = new PayOrderReqInfo
                                {
                                    AfterComments = new List<CommentReqInfo>(),
                                    BeforeComments = new List<CommentReqInfo>(),
                                    Payments = new List<ReceiptPaymentReqInfo>(),
                                    OrderId = curreceipt.OrderNumber.ToString(),
                                    PrintType = PrintType.jsonOnly,
                                    Unc = unc
                                };
                                // Configured headers go into BeforeComments first. EndReceipt
                                // later appends the _textHeaderDoc lines after them.
                                if (_headers.Count > 0)
                                {
                                    _payOrder.BeforeComments.AddRange(_headers);
                                }

                                // For a receipt marked to print to a QR link, a non-blank client
                                // email is trimmed and attached. IsPrintQr is set, and PrintType
                                // switches to all. A blank or whitespace email is left out, but
                                // the QR flags are still set.
                                if (curreceipt != null && curreceipt.IsPrintToQrLink)
                                {
                                    if (!string.IsNullOrEmpty(curreceipt.ClientEmail?.Trim()))
                                    {
                                        _payOrder.Emails = new List<string> { curreceipt.ClientEmail.Trim() };
                                    }

                                    _payOrder.IsPrintQr = true;
                                    _payOrder.PrintType = PrintType.all;
                                }
                            }
                            else
                            {
                                // Same pattern for a regular sale: headers, then the QR-link
                                // switch taken from the slots' current receipt.
                                Receipt curreceipt = CashDeskDomainService.GetUniqueInstance().Slots?.CurrentReceipt;
                                _saleReceipt = new NewSaleReqInfo
                                {
                                    Cashier = _cashierName,
                                    Currency = _fisclCurrencyType,
                                    Items = new List<ReceiptItemReqInfo>(),
                                    Payments = new List<ReceiptPaymentReqInfo>(),
                                    PrintType = PrintType.jsonOnly,
                                    FooterEscPos = new List<LineEscPosReqInfo>(),
                                    HeadersEscPos = new List<LineEscPosReqInfo>(),
                                    Unc = unc,
                                    BeforeComments = new List<CommentReqInfo>(),
                                    AfterComments = new List<CommentReqInfo>()
                                };

                                if (_headers.Count > 0)
                                {
                                    _saleReceipt.BeforeComments.AddRange(_headers);
                                }

                                if (curreceipt != null && curreceipt.IsPrintToQrLink)
                                {
                                    if (!string.IsNullOrEmpty(curreceipt.ClientEmail?.Trim()))
                                    {
                                        _saleReceipt.Emails = new List<string> { curreceipt.ClientEmail.Trim() };
                                    }

                                    _saleReceipt.IsPrintQr = true;
                                    _saleReceipt.PrintType = PrintType.all;
                                }

                                // DFS data is attached only when multi-payment is on and a DFS
                                // kind is configured. The Complex kind takes the customer and
                                // document number from the discount client. Every other kind
                                // builds them from the receipt's extended sales data.
                                if (_isUseMultyPayment && _dfsKind.HasValue)
                                {
                                    _saleReceipt.Dfs = new ReceiptDfsReqInfo();
                                    if (_dfsKind == DfsKindType.Complex)
                                    {
                                        _saleReceipt.Dfs.Customer = curreceipt.ReceiptDiscount?.Client?.ClientName;
                                        _saleReceipt.Dfs.DocNumber = curreceipt.ReceiptDiscount?.Client?.CardCode;
                                    }
                                    else
                                    {
                                        // Builds the customer from up to two extended-data values.
                                        // With "A" for CerActIndividual and "B" for
                                        // InvoiceCompanyIndividual, the result is "A B". If the
                                        // first is missing or blank, the result is just "B". If
                                        // only the first exists, it is "A". If neither exists, it
                                        // is null.
                                        string customer = null;
                                        if (curreceipt.SalesExtData.ContainsKey(SalesExtKeys.CerActIndividual))
                                        {
                                            customer = curreceipt.SalesExtData[SalesExtKeys.CerActIndividual];
                                        }

                                        if (curreceipt.SalesExtData.ContainsKey(SalesExtKeys.InvoiceCompanyIndividual))
                                        {
                                            // A blank or whitespace-only first value is dropped
                                            // entirely, so no leading space appears before the
                                            // company part.
                                            if (string.IsNullOrEmpty(customer?.Trim()))
                                            {
                                                customer = string.Empty;
                                            }
                                            else
                                            {
                                                customer += " ";
                                            }

                                            customer += curreceipt.SalesExtData[SalesExtKeys.InvoiceCompanyIndividual];
                                        }

                                        _saleReceipt.Dfs.Customer = customer;
                                        // The document number is null when the DocFlyerInvoice key
                                        // is absent.
                                        _saleReceipt.Dfs.DocNumber = curreceipt.SalesExtData.ContainsKey(SalesExtKeys.DocFlyerInvoice)
                                            ? curreceipt.SalesExtData[SalesExtKeys.DocFlyerInvoice]
                                            : null;
                                    }

                                    // Avia and Railway kinds also carry a flight number, on top of
                                    // the customer and document data set above for whichever kind
                                    // applies.
                                    if (_dfsKind == DfsKindType.Avia || _dfsKind == DfsKindType.Railway)
                                    {
                                        _saleReceipt.Dfs.FlightNumber = curreceipt.SalesExtData.ContainsKey(SalesExtKeys.AviaFlyerNumber)
                                            ? curreceipt.SalesExtData[SalesExtKeys.AviaFlyerNumber]
                                            : null;
                                    }
                                }
                            }
                            break;
                        // Non-fiscal receipts build no fiscal request. Lines go straight into
                        // _textReceipt, starting with the non-fiscal headers and a fixed notice
                        // that this is not a sales receipt.
                        case ReceiptType.NonFiscal:
                            if (this._headersNotFiscal.Count > 0)
                            {
                                this._textReceipt.AddRange(this._headersNotFiscal);
                            }
                            this._textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.text)
                            {
                                Text = "Не является чеком продажи",
                                Symbol = ' '
                            });
                            break;
                        case ReceiptType.Refund:
                            // A refund request mirrors the sale request but has no QR or DFS
                            // handling. Its payments are added in EndReceipt.
                            _refundReceipt = new NewMoneyBackReqInfo
                            {
                                Cashier = this._cashierName,
                                Currency = this._fisclCurrencyType,
                                Items = new List<ReceiptItemReqInfo>(),
                                Payments = new List<ReceiptPaymentReqInfo>(),
                                BeforeComments = new List<CommentReqInfo>(),
                                HeadersEscPos = new List<LineEscPosReqInfo>(),
                                FooterEscPos = new List<LineEscPosReqInfo>(),
                                AfterComments = new List<CommentReqInfo>(),
                                Unc = unc
                            };
                            if (this._headers.Count > 0)
                            {
                                _refundReceipt.BeforeComments.AddRange(this._headers);
                            }
                            break;
                        // A non-fiscal refund adds the same notice as a non-fiscal receipt, plus
                        // one more line marking it as a return.
                        case ReceiptType.NonFiscalRefund:
                            if (this._headersNotFiscal.Count > 0)
                            {
                                this._textReceipt.AddRange(this._headersNotFiscal);
                            }
                            this._textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.text)
                            {
                                Text = ("Не является чеком продажи"),
                                Symbol = ' '
                            });
                            this._textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.text)
                            {
                                Text = "Возврат",
                                Symbol = ' '
                            });
                            break;
                        case ReceiptType.Annul:
                            // recNum must parse as an unsigned integer; otherwise the parse
                            // exception is wrapped into a FiscalPrinterException below.
                            uint num = uint.Parse(recNum);
                            // Only the most recent receipt can be annulled. If the next cheque
                            // number is 101, only receipt 100 passes this check, and any other
                            // number is refused.
                            if ((this._driverManager.Service.NextChequeNumber() - 1) != num)
                            {
                                throw new FiscalPrinterException("Разрешено делать аннулирование только последнего чека продажи!");
                            }
                            // The rollback request points at the checked number through TargetNum.
                            // It carries no items or payments.
                            _nullabelReceipt = new NewRollbackReqInfo
                            {
                                Cashier = this._cashierName,
                                Currency = this._fisclCurrencyType,
                                HeadersEscPos = new List<LineEscPosReqInfo>(),
                                FooterEscPos = new List<LineEscPosReqInfo>(),
                                AfterComments = new List<CommentReqInfo>(),
                                BeforeComments = new List<CommentReqInfo>(),
                                Unc = unc,
                                TargetNum = num
                            };
                            if (this._headers.Count > 0)
                            {
                                _nullabelReceipt.BeforeComments.AddRange(this._headers);
                            }
                            break;
                    }
                    // The type is recorded only after the switch finishes. A failure while
                    // building therefore never marks this type as open.
                    this._receiptType = type;
                }
            }
            catch (Exception exception)
            {
                throw new FiscalPrinterException(exception.Message ?? "", exception);
            }
        }

        /// <summary>
        /// Finishes the receipt started by BeginReceipt. It fills in the stored request, sends it
        /// to the service and returns the uid; the printed number comes back in recNumber. For
        /// non-fiscal types, both stay empty strings.
        /// </summary>
        public string EndReceipt(Money receiptSum, PrinterPayment payment, out string recNumber)
        {
            string uid = string.Empty;
            recNumber = string.Empty;
            try
            {
                lock (this._sync)
                {
                    // Calling EndReceipt without a prior BeginReceipt fails here. Because this
                    // throw sits inside the try, it reaches the caller as a LostConnectException.
                    if (!this._receiptType.HasValue)
                    {
                        throw new FiscalPrinterException("Чек не был открыт!");
                    }
                    ReceiptType? nullable = this._receiptType;
                    if (nullable.HasValue)
                    {
                        switch (nullable.GetValueOrDefault())
                        {
                            case ReceiptType.Sale:
                                if (this._restaurantMode)
                                {
                                    // The _textHeaderDoc lines become plain-text comments placed
                                    // after the headers that BeginReceipt already added.
                                    foreach (string text in this._textHeaderDoc)
                                    {
                                        this._payOrder.BeforeComments.Add(new CommentReqInfo
                                        {
                                            CommentType = CommentReqType.text,
                                            Content = text
                                        });
                                    }
                                    // In restaurant mode only payments are filled in. The
                                    // non-restaurant sale below also sets change from GetChanges.
                                    this._payOrder.Payments = this.GetPayments(payment);
                                    List<CommentReqInfo> textDocInfo = this.GetTextDocInfo();
                                    if (textDocInfo.Count > 0)
                                    {
                                        this._payOrder.AfterComments.AddRange(textDocInfo);
                                    }
                                    if (this._footers.Count > 0)
                                    {
                                        this._payOrder.AfterComments.AddRange(this._footers);
                                    }
                                    // The service returns the fiscal uid and number. The number is
                                    // formatted without decimals.
                                    FiscalReceiptRespInfo response = this._driverManager.Service.PayOrder(this._payOrder);
                                    uid = response.Uid;
                                    recNumber = response.Number.ToString("0");
                                    // A QR image is made only when the request asked for printing
                                    // beyond JSON and the service returned a link.
                                    if ((this._payOrder.PrintType != PrintType.jsonOnly) && !string.IsNullOrEmpty(response.Link))
                                    {
                                        try
                                        {
                                            // Encodes the receipt link as a 400 by 400 QR code and
                                            // shows it on the additional display. A background
                                            // thread is then started with StartClearLinqThread.
                                            BarcodeWriter q = new BarcodeWriter
                                            {
                                                Format = ZXing.BarcodeFormat.QR_CODE,
                                                Options = new QrCodeEncodingOptions { Height = 400, Width = 400 }
                                            };
                                            Image bitmap = q.Write(response.Link);
                                            DeviceManager.GetUniqueInstance().IndicatorManager.ShowAddDisplayMessage(bitmap, "Ссылка на Ваш чек!");
                                            new Thread(StartClearLinqThread) { IsBackground = true }.Start();
                                        }
                                        catch (Exception exc)
                                        {
                                            Log.Write(exc, this);
                                        }
                                    }
                                }
                                else
                                {
                                    // Same steps as the restaurant branch, but for the regular
                                    // sale request created in BeginReceipt.
                                    foreach (string text in this._textHeaderDoc)
                                    {
                                        this._saleReceipt.BeforeComments.Add(new CommentReqInfo() { CommentType = CommentReqType.text, Content = text });
                                    }
                                    this._saleReceipt.Payments = this.GetPayments(payment);
                                    this._saleReceipt.Changes = this.GetChanges(payment);
                                    List<CommentReqInfo> TextDocInfo = this.GetTextDocInfo();
                                    if (TextDocInfo.Count > 0)
                                    {
                                        this._saleReceipt.AfterComments.AddRange(TextDocInfo);
                                    }
                                    if (this._footers.Count > 0)
                                    {
                                        this._saleReceipt.AfterComments.AddRange(this._footers);
                                    }
                                    FiscalReceiptRespInfo response = this._driverManager.Service.CreateSale(this._saleReceipt);
                                    uid = response.Uid;
                                    recNumber = response.Number.ToString("0");
                                    if ((this._saleReceipt.PrintType != PrintType.jsonOnly) && !string.IsNullOrEmpty(response.Link))
                                    {
                                        try
                                        {
                                            BarcodeWriter q = new BarcodeWriter
                                            {
                                                Format = ZXing.BarcodeFormat.QR_CODE,
                                                Options = new QrCodeEncodingOptions { Height = 400, Width = 400 }
                                            };
                                            Image bitmap = q.Write(response.Link);
                                            DeviceManager.GetUniqueInstance().IndicatorManager.ShowAddDisplayMessage(bitmap, "Ссылка на Ваш чек!");
                                            new Thread(StartClearLinqThread) { IsBackground = true }.Start();
                                        }
                                        catch (Exception exc)
                                        {
                                            Log.Write(exc, this);
                                        }
                                    }
                                }

                                // Without a cutter, the method waits _cutterPause before
                                // returning. This wait happens while still holding _sync, so other
                                // printer calls block until it ends.
                                if (!this._isCutter)
                                {
                                    Thread.Sleep(this._cutterPause);
                                }
                                break;
                            case ReceiptType.Refund:
                                {
                                    // A refund gets header text and payments, but no change and no
                                    // QR display.
                                    foreach (string text in this._textHeaderDoc)
                                    {
                                        this._refundReceipt.BeforeComments.Add(new CommentReqInfo() { CommentType = CommentReqType.text, Content = text });
                                    }
                                    this._refundReceipt.Payments = this.GetPayments(payment);
                                    // When enabled, the cash desk id is printed between two dashed
                                    // lines that are _qtyCharsInLine characters wide. The label
                                    // comes from string resource 2937.
                                    if (this._isPrintCashDeskId)
                                    {
                                        this._refundReceipt.AfterComments.Add(new CommentReqInfo()
                                        {
                                            CommentType = CommentReqType.text,
                                            Content = new string('-', this._qtyCharsInLine)
                                        });
                                        this._refundReceipt.AfterComments.Add(new CommentReqInfo()
                                        {
                                            CommentType = CommentReqType.text,
                                            Content = $"{CashDeskSysStrings.GetString(2937)} {this._cashDeskId}"
                                        });
                                        this._refundReceipt.AfterComments.Add(new CommentReqInfo()
                                        {
                                            CommentType = CommentReqType.text,
                                            Content = new string('-', this._qtyCharsInLine)
                                        });
                                    }
                                    if (this._footers.Count > 0)
                                    {
                                        this._refundReceipt.AfterComments.AddRange(this._footers);
                                    }
                                    // The refund is sent as a money-back request, and its uid and
                                    // number are returned the same way as for a sale.
                                    FiscalReceiptRespInfo response = this._driverManager.Service.CreateMoneyBack(this._refundReceipt);
                                    uid = response.Uid;
                                    recNumber = response.Number.ToString("0");
                                    if (!this._isCutter)
                                    {
                                        Thread.Sleep(this._cutterPause);
                                    }
                                    break;
                                }
                            case ReceiptType.Annul:
                                {
                                    // The annulment gets header text, the optional cash desk id
                                    // block and footers, but no payments, before the rollback
                                    // request is sent.
                                    foreach (string text in this._textHeaderDoc)
                                    {
                                        this._nullabelReceipt.BeforeComments.Add(new CommentReqInfo() { CommentType = CommentReqType.text, Content = text });
                                    }
                                    if (this._isPrintCashDeskId)
                                    {
                                        this._nullabelReceipt.AfterComments.Add(new CommentReqInfo()
                                        {
                                            CommentType = CommentReqType.text,
                                            Content = new string('-', this._qtyCharsInLine)
                                        });
                                        this._nullabelReceipt.AfterComments.Add(new CommentReqInfo()
                                        {
                                            CommentType = CommentReqType.text,
                                            Content = $"{CashDeskSysStrings.GetString(2937)} {this._cashDeskId}"
                                        });
                                        this._nullabelReceipt.AfterComments.Add(new CommentReqInfo()
                                        {
                                            CommentType = CommentReqType.text,
                                            Content = new string('-', this._qtyCharsInLine)
                                        });
                                    }
                                    if (this._footers.Count > 0)
                                    {
                                        this._nullabelReceipt.AfterComments.AddRange(this._footers);
                                    }
                                    FiscalReceiptRespInfo response = this._driverManager.Service.CreateRollback(this._nullabelReceipt);
                                    uid = response.Uid;
                                    recNumber = response.Number.ToString("0");
                                    if (!this._isCutter)
                                    {
                                        Thread.Sleep(this._cutterPause);
                                    }
                                    break;
                                }
                            case ReceiptType.NonFiscal:
                            case ReceiptType.NonFiscalRefund:
                                // Non-fiscal receipts close with three lines: a dashed separator
                                // as wide as the device's text line, a SUMMA line with the sum in
                                // currency format, and a blank line. The parameterless EndReceipt
                                // overload then finishes the text document.
                                this._textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.comment) { Text = new string('-', this._features.TextDocLineLength) });
                                this._textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.comment) { Line1 = "СУММА ", Line2 = receiptSum.ToString("C") });
                                this._textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.comment) { Text = (" ") });
                                this.EndReceipt();
                                break;
                        }
                    }
                    // ClearInfo runs only after a successful send. If anything above throws, this
                    // call is skipped.
                    this.ClearInfo();
                }
            }
            catch (Exception exception)
            {
                // Every failure, including the missing-receipt check and the annulment's errors,
                // is wrapped as a LostConnectException with a fixed prefix on the message.
                throw new LostConnectException("Ошибка закрытия фискального чека! " + exception.Message, exception);
            }
            return uid;
        }

        /// <summary>
        /// Abandons the current receipt. Only ClearInfo runs, under the lock, and no request is
        /// sent to the service.
        /// </summary>
        public void CancelReceipt()
        {
            lock (this._sync)
            {
                this.ClearInfo();
            }
        }
    }
}
