/*
 * Implements the sums, tax-group and text-document parts of the fiscal printer interface on top of
 * _driverManager.Service, with every driver call and shared-buffer change made under the _sync
 * lock. The sum properties read cash-in and fiscal X-report data for the currency in
 * _fisclCurrencyType, and turn it into Money or into comma-separated strings; any failure is
 * rethrown as FiscalPrinterException. A text document is built in buffers rather than printed line
 * by line. BeginTextDoc clears state and seeds _textReceipt with the non-fiscal headers.
 * PrintTextLine, PrintBarcode, Feed, AddTextInReceipt and PrintRecDiscount append to the buffers,
 * and EndReceipt sends the result to PrintTextReceipt and clears it. PrintTemplate drives that
 * whole sequence from a template.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using JalveVik;
using JalveVik.Model.Enum;
using JalveVik.Model.Request;
using JalveVik.Model.Response;
using QuaneRen.Devices.Printers;
using PaymentType = QuaneRen.Devices.Printers.PaymentType;
using QuaneRen.Globals;
using QuaneRen.Globals.TemplatePrintInfo;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys;

namespace DorraLio
{
    public partial class MidaRexFiscalPrinter : IPcsFiscalPrinter
    {
        #region Implementation of IPcsFiscalPrinter

        /// <summary>
        /// A new Hashtable is built on every read, so callers can change it without affecting later
        /// reads. Each of the five groups is Profitable with an empty Percent array; groups 1 and 2
        /// use Percent(0), and groups 3 to 5 use 1000, 2000 and 2500.
        /// </summary>
        public Hashtable Taxes
        {
            get
            {
                var taxes = new Hashtable
                            {
                                {
                                    TaxGrp.TaxGrp1,
                                    new PrinterTaxGrp(PrinterTaxGrp.TaxType.Profitable,
                                                      new Percent(0), new Percent[] { })
                                },
                                {
                                    TaxGrp.TaxGrp2,
                                    new PrinterTaxGrp(PrinterTaxGrp.TaxType.Profitable,
                                                      new Percent(0), new Percent[] { })
                                },
                                    {
                                    TaxGrp.TaxGrp3,
                                    new PrinterTaxGrp(PrinterTaxGrp.TaxType.Profitable,
                                                      new Percent(1000), new Percent[] { })
                                },
                            {
                                TaxGrp.TaxGrp4,
                                    new PrinterTaxGrp(PrinterTaxGrp.TaxType.Profitable,
                                                      new Percent(2000), new Percent[] { })
                            },
                                {
                                    TaxGrp.TaxGrp5,
                                    new PrinterTaxGrp(PrinterTaxGrp.TaxType.Profitable,
                                                      new Percent(2500), new Percent[] { })
                                }
                            };

                return taxes;
            }
            // Assigned values are discarded; the getter always returns the fixed table above.
            set { }
        }

        public PrinterFeatures Features
        {
            get
            {
                lock (_sync)
                    return _features;
            }
        }

        /// <summary>
        /// GetValueOrDefault means an unset currency type queries the enum's default value. Only
        /// the first cash-in entry counts, and a null or empty list gives an empty Money. The
        /// driver sum is scaled by 100, so a Sum of 12.34 becomes Money(1234).
        /// </summary>
        public Money CashSum
        {
            get
            {
                List<CashInSumRespInfo> res;

                try
                {
                    lock (_sync)
                        res = _driverManager.Service.GetCashIn(_fisclCurrencyType.GetValueOrDefault());
                }
                catch (Exception ex)
                {
                    throw new FiscalPrinterException("Ошибка чтения суммы в денежном ящике! " + ex.Message, ex);
                }

                return res == null || res.Count == 0 ? new Money() : new Money(res[0].Sum * 100);
            }
        }

        /// <summary>
        /// Each read requests a fresh fiscal X report. If the report has no entry for the fiscal
        /// currency, the result is Money(0) rather than an error. Otherwise Sales.Sum is scaled by
        /// 100, as in CashSum.
        /// </summary>
        public Money SalesSum
        {
            get
            {
                try
                {
                    lock (_sync)
                    {
                        var res = _driverManager.Service.GetXReport(new XReportReqInfo {PrintType = PrintType.Fiscal});

                        return res.CurrencyItems.ContainsKey(_fisclCurrencyType.GetValueOrDefault())
                                   ? new Money(
                                         res.CurrencyItems[_fisclCurrencyType.GetValueOrDefault()]
                                             .Sales.Sum * 100)
                                   : new Money(0);
                    }
                }
                catch (Exception ex)
                {
                    throw new FiscalPrinterException("Ошибка чтения оборота реализации за смену! " + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Same path as SalesSum, but it reads MoneyBacks.Sum from the report, so a Sum of 5.5
        /// gives Money(550).
        /// </summary>
        public Money RefundSum
        {
            get
            {
                try
                {
                    lock (_sync)
                    {
                        var res = _driverManager.Service.GetXReport(new XReportReqInfo { PrintType = PrintType.Fiscal });

                        return res.CurrencyItems.ContainsKey(_fisclCurrencyType.GetValueOrDefault())
                                   ? new Money(
                                         res.CurrencyItems[_fisclCurrencyType.GetValueOrDefault()]
                                             .MoneyBacks.Sum * 100)
                                   : new Money(0);
                    }
                }
                catch (Exception ex)
                {
                    throw new FiscalPrinterException("Ошибка чтения оборота возврата за смену! " + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Outside master mode this returns an empty string without contacting the device. An empty
        /// string is also returned when the report lacks the currency or its item is null.
        /// </summary>
        public string RefundSumByTax
        {
            get
            {
                if (!_masterMod) return string.Empty;

                try
                {
                    lock (_sync)
                    {
                        // The lock is held across both the X-report request and the GetCashIn call
                        // below, so the two figures come from the same locked section.
                        var res = _driverManager.Service.GetXReport(new XReportReqInfo { PrintType = PrintType.Fiscal });

                        if (res.CurrencyItems.ContainsKey(_fisclCurrencyType.GetValueOrDefault()))
                        {
                            var item = res.CurrencyItems[_fisclCurrencyType.GetValueOrDefault()];

                            // Six comma-separated values with '.' decimals whatever the culture:
                            // other sales, a fixed 0.00, drawer cash, refunds and two fixed 0.00
                            // values. The drawer cash uses the first GetCashIn entry, and an empty
                            // list reads as 0.00.
                            if (item != null)
                                return item.Sales.Other.ToString(_moneyFormat).Replace(',', '.') + ",0.00,"
                                       + (_driverManager.Service.GetCashIn(_fisclCurrencyType.GetValueOrDefault()).Select(c => c.Sum.ToString(_moneyFormat).Replace(',', '.')).FirstOrDefault() ?? "0.00")
                                       + "," + item.MoneyBacks.Sum.ToString(_moneyFormat).Replace(',', '.') + ",0.00,0.00";
                        }

                        return string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    throw new FiscalPrinterException("Ошибка чтения сумм перед снятием Z-отчета! " + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Builds six comma-separated values in this order: total sales, rollbacks, a fixed 0.00,
        /// other, cash and card sales. It is empty outside master mode or when the currency item is
        /// absent.
        /// </summary>
        public string SalesSumByTax
        {
            get
            {
                if (!_masterMod) return string.Empty;

                try
                {
                    lock (_sync)
                    {
                        var res = _driverManager.Service.GetXReport(new XReportReqInfo { PrintType = PrintType.Fiscal });

                        if (res.CurrencyItems.ContainsKey(_fisclCurrencyType.GetValueOrDefault()))
                        {
                            var item = res.CurrencyItems[_fisclCurrencyType.GetValueOrDefault()];

                            // Replace(',', '.') makes a comma-decimal culture write 150,50 as
                            // 150.50, which keeps the comma free to act only as the field
                            // separator.
                            if (item != null)
                                return item.Sales.Sum.ToString(_moneyFormat).Replace(',', '.') + "," + item.Rollbacks.Sum.ToString(_moneyFormat).Replace(',', '.') + ",0.00," 
                                    + item.Sales.Other.ToString(_moneyFormat).Replace(',', '.') + "," + item.Sales.Cash.ToString(_moneyFormat).Replace(',', '.') 
                                    + "," + item.Sales.Card.ToString(_moneyFormat).Replace(',', '.');
                        }

                        return string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    throw new FiscalPrinterException("Ошибка чтения сумм перед снятием Z-отчета! " + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// The session check runs before the try, so its exception reaches the caller without the
        /// wrapping message. Outside master mode an open session is required.
        /// </summary>
        public void BeginTextDoc()
        {
            if (!_masterMod && !SessionOpened)
                throw new FiscalPrinterException("Рабочий день на ПКС не открыт.");

            try
            {
                lock (_sync)
                {
                    // Clearing first drops anything left over from an earlier document before the
                    // new one starts.
                    ClearInfo();

                    // Marking the document NonFiscal makes PrintBarcode queue barcodes in
                    // _barcodes, and it makes PrintRecDiscount write discount lines as text.
                    _receiptType = ReceiptType.NonFiscal;

                    if (_headersNotFiscal.Count > 0)
                        _textReceipt.AddRange(_headersNotFiscal);
                }
            }
            catch (Exception ex)
            {
                throw new FiscalPrinterException("Ошибка открытия нефискального чека! " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Delegates to the overload with true.
        /// </summary>
        public void EndReceipt()
        {
            EndReceipt(true);
        }

        public void EndReceipt(bool printToControlType)
        {
            try
            {
                lock (_sync)
                {
                    // Barcodes queued by PrintBarcode during a non-fiscal document are appended
                    // after all text lines, whatever order the calls came in.
                    foreach (var barcode in _barcodes)
                        _textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.BarcodeCode128)
                    {
                        Barcode = barcode,
                        Code128HorizontalSize = _widthBarcode
                    });

                    // The cash-desk footer is added only to this copy, and the document itself
                    // stays in _textReceipt until ClearInfo below.
                    var lines = new List<LineEscPosReqInfo>();
                    lines.AddRange(_textReceipt);

                    // The footer is a dash rule of _qtyCharsInLine characters, a label line with
                    // _cashDeskId, and another dash rule.
                    if (_isPrintCashDeskId)
                    {
                        lines.Add(new LineEscPosReqInfo(LineEscPosType.Text)
                        {
                            Text = new string('-', _qtyCharsInLine)
                        });

                        lines.Add(new LineEscPosReqInfo(LineEscPosType.Text)
                        {
                            Text = string.Format("{0} {1}", CashDeskSysStrings.GetString(2937), _cashDeskId)
                        });

                        lines.Add(new LineEscPosReqInfo(LineEscPosType.Text)
                        {
                            Text = new string('-', _qtyCharsInLine)
                        });
                    }

                    _driverManager.Service.PrintTextReceipt(lines);
                    
                    // ClearInfo runs only after PrintTextReceipt returns. If printing throws, the
                    // catch skips it and the buffers keep their content.
                    ClearInfo();

                    // Without a cutter the thread sleeps for _cutterPause while still holding
                    // _sync, so other printer calls wait until it ends.
                    if (!_isCutter)
                        Thread.Sleep(_cutterPause);
                }
            }
            catch (Exception ex)
            {
                throw new FiscalPrinterException("Ошибка закрытия нефискального чека!", ex);
            }
        }

        public void PrintTemplate(ITemplatePrintInfo template)
        {
            // This check comes before the try, so it is not wrapped; BeginTextDoc repeats it.
            if (!_masterMod && !SessionOpened)
                throw new FiscalPrinterException("Рабочий день на ПКС не открыт.");

            try
            {
                BeginTextDoc();

                // Layout settings must be in place before CreatePages, which builds the pages from
                // them. The page width is TextDocLineLength with a height of 0, and both font
                // ratios are 1 by 1.
                template.IsTape = true;
                template.PrinterType = QuaneRen.Globals.TemplatePrintInfo.PrinterType.Fiscal;
                template.PageSize = new Size(_features.TextDocLineLength, 0);
                
                template.FontRatio = new FontRatio
                                         {
                                             MediumFontRatio = {RatioH = 1, RatioW = 1},
                                             LargeFontRatio = {RatioH = 1, RatioW = 1}
                                         };

                template.CreatePages();

                foreach (var page in template.Pages)
                    foreach (var pageItem in page.PageItems)
                    {
                        // String items go through PrintTextLine, so {bc} markers and separator
                        // handling apply to them. Barcode items go straight into _textReceipt
                        // rather than _barcodes, so they stay in position between the text lines.
                        if (pageItem.PageItemType == PageItemType.String)
                            PrintTextLine(pageItem.StringItem);
                        else if (pageItem.PageItemType == PageItemType.Barcode)
                        {
                            // Each item takes the lock on its own; the lock is not held for the
                            // whole template.
                            lock (_sync)
                            {
                                _textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.BarcodeCode128)
                                {
                                    Barcode = pageItem.StringItem,
                                    Code128HorizontalSize = _widthBarcode
                                });
                            }
                        }
                    }

                EndReceipt();
            }
            catch (TemplateException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new FiscalPrinterException("Ошибка печати шаблона! " + ex.Message, ex);
            }
        }

        public void PrintTextLine(string line)
        {
            try
            {
                lock (_sync)
                {
                    // The text between the first and second {bc} markers becomes a Code128
                    // barcode, and the markers and barcode text are removed from the line. For
                    // example, "A{bc}123{bc}B" adds barcode 123 and keeps "AB". With only one
                    // marker the barcode is empty and the line is left unchanged.
                    if (line.Contains("{bc}"))
                    {
                        var barcode = line.Contains("{bc}")
                                          ? line.Substring(line.IndexOf("{bc}", StringComparison.Ordinal) + "{bc}".Length)
                                          : string.Empty;

                        barcode = barcode.Contains("{bc}") ? barcode.Substring(0, barcode.IndexOf("{bc}", StringComparison.Ordinal)) : string.Empty;

                        if (!string.IsNullOrEmpty(barcode))
                        {
                            var printedText = line;

                            var firstPart = printedText.Substring(0, printedText.IndexOf("{bc}", StringComparison.Ordinal));
                            printedText = printedText.Substring(printedText.IndexOf("{bc}", StringComparison.Ordinal) + "{bc}".Length);
                            printedText = printedText.Substring(printedText.IndexOf("{bc}", StringComparison.Ordinal) + "{bc}".Length);

                            line = firstPart + printedText;

                            // The barcode entry is added before the line's remaining text, so it
                            // prints above it.
                            _textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.BarcodeCode128)
                                                 {
                                                     Barcode = barcode,
                                                     Code128HorizontalSize = _widthBarcode
                                                 });
                        }

                        // A line that held only a barcode, such as "{bc}123{bc}", adds nothing
                        // more.
                        if (string.IsNullOrEmpty(line.Trim()))
                            return;
                    }

                    // Separator handling applies only when character 26 splits the line into two
                    // or more parts. A line without it is added whole, even if it contains the
                    // stop sequence.
                    var linesForPrint = new List<string>(line.Split(new[] { (char)26 }));
                    var stop = Encoding.Default.GetString(new byte[] { 27, 105 });

                    if (linesForPrint.Count > 1)
                    {
                        // countRazv counts stop sequences in the whole line. Each part containing
                        // one triggers EndReceipt while more than one remains, so n stops cause at
                        // most n-1 prints. Parts containing a stop are never added as text. For
                        // example, two such parts give countRazv 2: the first prints and clears
                        // the buffer, and the second is dropped.
                        var countRazv = (line.Length - line.Replace(stop, "").Length)/stop.Length;

                        foreach (var str in linesForPrint)
                        {
                            if (str.Contains(stop))
                            {
                                if (countRazv > 1)
                                {
                                    countRazv--;
                                    // This re-enters _sync inside EndReceipt, which C# lock
                                    // permits on the same thread.
                                    EndReceipt();
                                }
                            }
                            else
                                _textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = str});
                        }
                    }
                    else
                        _textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = line});
                }
            }
            catch (LostConnectException)
            {
                throw;
            }
            catch (FiscalPrinterException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new FiscalPrinterException("Ошибка печати текстовой строки! " + ex.Message, ex);
            }
        }

        public void PrintBarcode(string barcode)
        {
            try
            {
                lock (_sync)
                {
                    // Where the barcode goes depends on the document type. Non-fiscal barcodes
                    // wait for EndReceipt, while a sale gets a centred Code128 comment of height
                    // 50 after its items.
                    if (_receiptType == ReceiptType.NonFiscal)
                        _barcodes.Add(barcode);
                    else if (_receiptType == ReceiptType.Sale)
                    {
                        // This exception is caught below and wrapped again with the barcode
                        // message.
                        if (_restaurantMode)
                            throw new FiscalPrinterException("Функционал ресторана не поддерживается!");

                        _saleReceipt.AfterComments.Add(
                            new CommentReqInfo
                                {
                                    CommentType = CommentReqType.Barcode,
                                    BarcodeType = BarcodeCommentType.Code128,
                                    Align = AlignCommentType.Center,
                                    Content = barcode,
                                    Height = 50,
                                    Width = _widthBarcode
                                });
                    }
                    else if (_receiptType != ReceiptType.Payment4 && _receiptType != ReceiptType.InvoiceComment)
                        _textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.BarcodeCode128)
                    {
                        Barcode = barcode,
                        Code128HorizontalSize = _widthBarcode
                    });
                }
            }
            catch (Exception ex)
            {
                throw new FiscalPrinterException("Ошибка печати штрихкода в формате Code128! " + ex.Message, ex);
            }
        }

        public void PrintRecDiscount(Money sum, string discountName)
        {
            // This check runs outside the lock and the try, so it reaches the caller unwrapped.
            if (_receiptType == null)
                throw new FiscalPrinterException("Чек не был открыт!");

            // When discounts are printed per position, a receipt discount is ignored without any
            // error.
            if (_printDiscountEachPosition) return;

            if (string.IsNullOrEmpty(discountName))
                discountName = "Скидка с чека";

            try
            {
                lock (_sync)
                {
                    switch (_receiptType)
                    {
                        // A restaurant-mode sale ignores the discount here, whereas PrintBarcode
                        // throws in that mode. The assignment replaces any earlier value, so only
                        // the last call counts.
                        case ReceiptType.Sale:
                        {
                            if (_restaurantMode) return;
                            // The sum is divided by 100, so a DecimalAmount of 1250 sets 12.5.
                            _saleReceipt.ChequeDiscountSum = sum.DecimalAmount/100;
                            break;
                        }
                        // Text documents get a two-part line: the discount name, and the amount in
                        // currency format with a minus sign. Receipt types not listed here add
                        // nothing.
                        case ReceiptType.NonFiscal:
                        case ReceiptType.PurchaseReturn:
                        case ReceiptType.Purchase:
                            _textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) {Line1 = discountName, Line2 = "-" + sum.ToString("C")});
                            break;
                    }
                }
            }
            catch(Exception ex)
            {
                throw new FiscalPrinterException("Ошибка предоставления скидки на чек! " + ex.Message, ex);
            }
        }

        /// <summary>
        /// The customer line is placed first and the existing lines follow in their order. Repeated
        /// calls stack up, with the newest customer line on top.
        /// </summary>
        public void PrintClientInfo(string clientName)
        {
            lock (_sync)
            {
                var textDoc = _textDoc.ToArray();
                _textDoc.Clear();
                _textDoc.Add("Покупатель: " + clientName);
                _textDoc.AddRange(textDoc);
            }
        }

        public void PrintBottomComment(string[] comments)
        {
            lock (_sync)
            {
                // Null or empty input leaves _textDoc unchanged; otherwise the comments are
                // appended after the existing lines.
                if (comments == null || comments.Length == 0) return;

                _textDoc.AddRange(comments);
            }
        }

        /// <summary>
        /// Feeds by adding a line holding one space; nothing is sent to the device until
        /// EndReceipt.
        /// </summary>
        public void Feed()
        {
            try
            {
                lock (_sync)
                    _textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) {Text = " "});
            }
            catch (Exception ex)
            {
                throw new FiscalPrinterException("Ошибка прогона чека на строку! " + ex.Message, ex);
            }
        }

        /// <summary>
        /// The display methods are empty, so calls to them have no effect.
        /// </summary>
        public void ShowPaymentInfo(Money recSum, string recSumHint, Money changeSum, string changeSumHint)
        {}

        public void ShowItemInfo(string itemName, Quantity itemCount, Money itemCost, Money recSum)
        {}

        public void ClearDisplay()
        {}

        public void ShowDisplayLine(string line, DisplayLineType displayLineType)
        {}

        /// <summary>
        /// The dictionary reference is stored as given, so later changes the caller makes to it are
        /// visible here.
        /// </summary>
        public void SetAdditionalPayment(Dictionary<PaymentType, bool> paymentsAdditional)
        {
            lock (_sync)
                _additionalPayments = paymentsAdditional;
        }

        /// <summary>
        /// Also stores the reference, replacing any previous payment-type names.
        /// </summary>
        public void SetPaymentTypes(Dictionary<PaymentType, string> paymentTypes)
        {
            lock (_sync)
                _namePayments = paymentTypes;
        }

        public void AddTextInReceipt(string[] text)
        {
            try
            {
                lock (_sync)
                {
                    if (text == null || text.Length == 0) return;

                    var lines = new List<string>();

                    // The same separator and stop rules as PrintTextLine apply here, except that a
                    // stop inserts a '=' rule of TextDocLineLength instead of printing the
                    // document. As before, the last stop is dropped and parts containing a stop
                    // are not added as text.
                    var stop = Encoding.Default.GetString(new byte[] {27, 105});

                    foreach (var str in text)
                    {
                        var lights = new List<string>(str.Split(new[] {(char) 26}));

                        if (lights.Count > 1)
                        {
                            var countRazv = (str.Length - str.Replace(stop, "").Length)/stop.Length;

                            foreach (var light in lights)
                            {
                                if (light.Contains(stop))
                                {
                                    if (countRazv > 1)
                                    {
                                        countRazv--;
                                        lines.Add(new string('=', _features.TextDocLineLength));
                                    }
                                }
                                else
                                    lines.Add(light);
                            }
                        }
                        else
                            lines.Add(str);
                    }

                    switch (_receiptType)
                    {
                        // For these receipt types the text goes into the header buffer. The first
                        // call adds an opening rule, and every call adds its lines followed by a
                        // closing rule. Two calls with "a" and then "b" therefore give =, a, =, b,
                        // =.
                        case ReceiptType.Sale:
                        case ReceiptType.Payment4:
                        case ReceiptType.InvoiceComment:
                        {
                            if (_textHeaderDoc.Count == 0)
                                _textHeaderDoc.Add(new string('=', _features.TextDocLineLength));

                            _textHeaderDoc.AddRange(lines);
                            _textHeaderDoc.Add(new string('=', _features.TextDocLineLength));
                        }
                        break;
                        // For other receipt types, each call is framed by its own pair of rules in
                        // _textReceipt. Adjacent calls therefore produce two consecutive rules
                        // between blocks.
                        default:
                        {
                            _textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = new string('=', _features.TextDocLineLength)});

                            foreach (var item in lines)
                                _textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = item});

                            _textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text) { Text = new string('=', _features.TextDocLineLength)});
                        }
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new FiscalPrinterException("Ошибка печати текста в начале чека! " + ex.Message, ex);
            }
        }
        #endregion
    }
}
