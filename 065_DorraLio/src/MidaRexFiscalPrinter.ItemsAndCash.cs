/*
 * Turns receipt positions, receipt copies, zero receipts, cash movements, shift opening and order
 * cancellation into requests for the fiscal device behind `_driverManager.Service`.
 * PrintReceiptItem sends nothing itself. It converts one item and appends it to the sale, refund
 * or text receipt kept in shared fields, chosen by `_receiptType`, which must already be set when
 * the receipt is opened. The other methods each build one request and send it at once. Device work
 * runs under `lock (_sync)`, and failures are rewrapped as FiscalPrinterException with a Russian
 * message prefix. Restaurant mode changes how items, shifts and order cancellation behave.
 */
using JalveVik;
using JalveVik.Model;
using JalveVik.Model.Enum;
using JalveVik.Model.Request;
using JalveVik.Model.Response;
using QuaneRen.Devices.Printers;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorraLio
{
    public partial class MidaRexFiscalPrinter : IPcsFiscalPrinter, QuaneRen.Devices.IDevice
    {
        #region interface IPcsFiscalPrinter

        /// <summary>
        /// Adds one position to the receipt that is currently open. Fiscal types become
        /// ReceiptItemReqInfo entries, and text or non-fiscal types become printed lines. The
        /// method changes the caller's item as well: ItemType, ArtName, UnitPrice and OfferName can
        /// be rewritten, so callers should not reuse the object and expect its original values.
        /// </summary>
        public void PrintReceiptItem(PrinterReceiptItem receiptItem)
        {
            // A null receipt type means no receipt was opened, so the item is rejected instead of
            // being lost silently.
            if (!_receiptType.HasValue)
                throw new FiscalPrinterException("Чек не был открыт!");

            // Zero receipts and cash-in/out documents carry no positions, and in restaurant mode
            // sale items are not collected here. These cases return without an error.
            if (_receiptType == ReceiptType.NullRec || _receiptType == ReceiptType.CashIn || _receiptType == ReceiptType.CashOut || (_receiptType == ReceiptType.Sale && _restaurantMode))
                return;

            // Only four receipt types have a case. Any other type leaves the switch without adding
            // anything.
            switch(_receiptType.Value)
            {
                case ReceiptType.Sale:
                case ReceiptType.MoneyBack:
                    {
                        try
                        {
                            lock (_sync)
                            {
                                // For fiscal receipts a cancelled position is simply left out. The
                                // text branch below instead prints it together with a cancellation
                                // line.
                                if (receiptItem.Cancelled)
                                    return;

                                string sendId = null;

                                // формируем информацию о скидке,
                                // при необходимости так же добавляем накопительную скидку
                                Money discount = receiptItem.Discount;
                                // When discounts are printed per position, a positive
                                // receipt-level (accumulative) discount is added to the item
                                // discount, so the device gets one combined value.
                                if (_printDiscountEachPosition)
                                {
                                    if (receiptItem.RecDiscount.DecimalAmount > 0)
                                    {
                                        discount += receiptItem.RecDiscount;
                                    }
                                }

                                // определяем количество позиции
                                decimal weight = receiptItem.Count.Type == Quantity.QuantityTypes.Item || receiptItem.Count.Type == Quantity.QuantityTypes.ItemAmount
                                    ? (decimal)receiptItem.Count.Amount
                                    : (decimal)receiptItem.Count.Amount / 1000m;

                                // формируем код товара
                                string itemCode = null;
                                // Stays null for every type except marked goods, so only marked
                                // positions send a scan-code dictionary.
                                Dictionary<ScanCodeItemType, string> scanCodes = null;

                                // A refunded marked item with blank Si and Ukz is treated as an
                                // ordinary item. Rewriting ItemType on the caller's object also
                                // makes GetCodeType below return the plain item code type.
                                if (receiptItem.ItemType == ReceiptItemType.Item || (_receiptType == ReceiptType.MoneyBack && receiptItem.ItemType == ReceiptItemType.Mark && string.IsNullOrEmpty(receiptItem.Si?.Trim()) && string.IsNullOrEmpty(receiptItem.Ukz?.Trim())))
                                {
                                    receiptItem.ItemType = ReceiptItemType.Item;
                                    itemCode = receiptItem.Gtin;
                                }
                                else if (receiptItem.ItemType == ReceiptItemType.Mark)
                                {
                                    // Gtin is always the first scan code, and Si and Ukz are added
                                    // only when non-blank. Each key is added at most once, so
                                    // Dictionary.Add cannot hit a duplicate here.
                                    scanCodes = new Dictionary<ScanCodeItemType, string>();
                                    scanCodes.Add(ScanCodeItemType.Code, receiptItem.Gtin);

                                    // ШК УКЗ (код товара Электронное устройство или Электронная система)
                                    if (!string.IsNullOrEmpty(receiptItem.Si?.Trim()))
                                        scanCodes.Add(ScanCodeItemType.Sicc, receiptItem.Si);

                                    //  ШК КиЗ для УКЗ или СИ
                                    if (!string.IsNullOrEmpty(receiptItem.Ukz?.Trim()))
                                        scanCodes.Add(ScanCodeItemType.Ukz, receiptItem.Ukz);

                                    // при случае передачи весового товара из механизма товароной маркировки на ККМ
                                    // делаем пересборку отправляемого товара
                                    if (!_isSendWeightFromMarkItem && weight != 1)
                                    {
                                        // When weight may not be sent for marked goods, it moves
                                        // into the name instead. For example, UnitPrice 12550 and
                                        // weight 0.450 give "Milk {125.50*0.450}". The doubled
                                        // braces are literal braces in the interpolated string.
                                        receiptItem.ArtName = $"{receiptItem.ArtName} {{{receiptItem.UnitPrice.DecimalAmount / 100:0.00}*{weight:0.000}}}";

                                        // Quantity 1 together with UnitPrice replaced by Cost
                                        // below means the device charges the position's cost once.
                                        // The Id is sent so the rebuilt position can still be
                                        // identified.
                                        weight = 1;

                                        // пересобираем сумму товара
                                        receiptItem.UnitPrice = receiptItem.Cost;

                                        sendId = receiptItem.Id.ToString("0");
                                    }
                                }
                                else if (receiptItem.ItemType == ReceiptItemType.Weight)
                                {
                                    // The weight code is "2" plus LocalCode, right-padded with
                                    // zeros to 14 characters. For example, LocalCode "12345" gives
                                    // "212345", then "21234500000000". Codes that are already
                                    // longer are kept unchanged.
                                    itemCode = "2" + receiptItem.LocalCode;
                                    if (itemCode.Length < 14)
                                        itemCode += new string('0', 14 - itemCode.Length);
                                }
                                else
                                {
                                    // Other item types use BarCode when it is non-empty, otherwise
                                    // ArtCode formatted as a whole number.
                                    itemCode = string.IsNullOrEmpty(receiptItem.BarCode) ? receiptItem.ArtCode.ToString("0") : receiptItem.BarCode;
                                }

                                // если в чеке так же напечатана информация о ценах в других валютах и провседилась авиализация суммы
                                // то добавляем информацию о цене с этой валюте, т.к. сумма может не совпадать
                                string itemName = receiptItem.ArtName;
                                // In multi-currency mode, a line with the price in the first
                                // currency flagged IsAddingCurrency can be appended to the name.
                                // The price in major units is divided by that currency's Rate and
                                // rounded to its MinBanknote.
                                if (_isUseMultyPayment && _printPriceAddingCurrency)
                                {
                                    if (_currencys.Exists(o => o.IsAddingCurrency))
                                    {
                                        PrinterCurrency addCur = _currencys.FindAll(o => o.IsAddingCurrency)[0];

                                        // добавляем информацию о цене и названии валюты
                                        string addCurInfo = $"{Environment.NewLine}Цена товара " + Money.RoundDecimal((receiptItem.UnitPrice.DecimalAmount / 100) / addCur.Rate, addCur.MinBanknote).ToString(_moneyFormat) + $" {addCur.Name}";

                                        // добиваем пробелами до конца строки
                                        int addCurLength = (_qtyCharsInLine - ((addCurInfo.Length - 1) % _qtyCharsInLine));
                                        // Pads the added text so it ends exactly at a line
                                        // boundary. With _qtyCharsInLine 32 and a 40-character
                                        // text, (40 - 1) % 32 = 7, so 25 spaces are added, giving
                                        // 65. For a positive width the result is always at least
                                        // 1.
                                        if (addCurLength > 0)
                                            addCurInfo += new string(' ', addCurLength);

                                        itemName += addCurInfo;
                                    }
                                }

                                // Uses ItemType after any rewrite above, so a refunded mark
                                // without codes is sent as a plain item.
                                CodeItemType codeType = GetCodeType(receiptItem.ItemType);

                                // Amounts are in minor units and divided by 100. A zero discount
                                // is sent as null rather than 0. Code goes out only for weight or
                                // Sb code types, or when _printGoodBarCode is set; otherwise it is
                                // empty. DfsCode and SectionId are sent only when their options
                                // are on.
                                ReceiptItemReqInfo newReceiptItem = new ReceiptItemReqInfo()
                                {
                                    CodeType = codeType,
                                    Code = codeType == CodeItemType.Weight || codeType == CodeItemType.Sb || _printGoodBarCode ? itemCode?.Trim() : string.Empty,
                                    Name = itemName,
                                    Price = receiptItem.UnitPrice.DecimalAmount / 100,
                                    Quantity = weight,
                                    Discount = discount.Amount != 0 ? discount.DecimalAmount / 100 : (decimal?)null,
                                    TaxRate = GetPrinterTax(receiptItem.TaxGrp),
                                    ScanCode = scanCodes,
                                    SectionId = _isSendSection ? (byte?)receiptItem.DepartmenCode : (byte?)null,
                                    DfsCode = _isUseMultyPayment ? itemCode?.Trim() : null,
                                    Id = sendId,
                                };

                                // The request lands in the list matching the receipt type. These
                                // lists are what the fiscal receipt is later built from.
                                if (_receiptType == ReceiptType.Sale)
                                    _saleReceipt.Items.Add(newReceiptItem);
                                else if (_receiptType == ReceiptType.MoneyBack)
                                    _refundReceipt.Items.Add(newReceiptItem);
                            }
                        }
                        catch (Exception e)
                        {
                            // Any failure, including one from the list or formatting calls,
                            // reaches the caller as FiscalPrinterException with the original as
                            // inner exception.
                            throw new FiscalPrinterException("Ошибка печати позиции чека! " + e.Message, e);
                        }
                        break;
                    }
                // Text and non-fiscal documents get formatted two-column lines in _textReceipt
                // instead of fiscal positions. Cancelled items are still printed here.
                case ReceiptType.TextDoc:
                case ReceiptType.NonFiscal:
                    {
                        try
                        {
                            lock (_sync)
                            {
                                // формируем информацию о скидке,
                                // при необходимости так же добавляем накопительную скидку
                                Money discount = receiptItem.Discount;
                                if (_printDiscountEachPosition)
                                {
                                    if (receiptItem.RecDiscount.DecimalAmount > 0)
                                        discount += receiptItem.RecDiscount;
                                }

                                // Sets a default label "Скидка" on the caller's item, used as the
                                // left column of the discount line.
                                if (string.IsNullOrEmpty(receiptItem.OfferName))
                                    receiptItem.OfferName = "Скидка";

                                // определяем количество позиции
                                decimal weight = receiptItem.Count.Type == Quantity.QuantityTypes.Item || receiptItem.Count.Type == Quantity.QuantityTypes.ItemAmount
                                    ? (decimal)receiptItem.Count.Amount
                                    : (decimal)receiptItem.Count.Amount / 1000m;

                                // формируем тело чека

                                string line1 = receiptItem.ArtName;

                                // вычисляем количество доступных символов для строки
                                int width = _features.TextDocLineLength - receiptItem.Cost.ToString("C").Length -
                                            (weight == 1M ? receiptItem.ArtName : $"{receiptItem.ArtName} {weight:0.###}x{receiptItem.UnitPrice}").Length - 1;
                                     
                                // width is the free space left after the cost text, the full left
                                // text and one separating character. When it is negative, only the
                                // name is shortened by that amount. For example, line length 32,
                                // cost text 9 and left text 28 give -6, so six characters are cut.
                                // The quantity suffix added next is never cut.
                                if (width < 0)
                                {
                                   line1 = line1.Substring(0, line1.Length + width);
                                }
                                // For quantity 1 only the name is shown. Otherwise "name 1.5x<unit
                                // price>" is shown, with up to three decimals and no trailing
                                // zeros.
                                line1 = weight == 1M ? line1 : $"{line1} {weight:0.###}x{receiptItem.UnitPrice}";

                                _textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.TwoColIdeal)
                                {
                                    Line1 = line1,
                                    Line2 = receiptItem.Cost.ToString()
                                });

                                // A discount line is printed only for a non-zero combined
                                // discount, shown with a leading minus.
                                if (discount.DecimalAmount != 0M)
                                {
                                    _textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.TwoColIdeal)
                                    {
                                        Line1 = receiptItem.OfferName,
                                        Line2 = "-" + discount.ToString("C")
                                    });
                                }

                                // A cancelled item prints "Отмена" and then the same left text
                                // with the cost negated, after the original line and any discount
                                // line.
                                if (receiptItem.Cancelled)
                                {
                                    _textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text)
                                    {
                                        Text = "Отмена",
                                        Symbol = ' '
                                    });

                                    _textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.TwoColIdeal)
                                    {
                                        Line1 = line1,
                                        Line2 = "-" + receiptItem.Cost.ToString("C")
                                    });
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            throw new FiscalPrinterException("Ошибка печати позиции чека! " + e.Message, e);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Requests a copy of a stored receipt. A null or non-positive number means the last
        /// receipt, taken as the device's next receipt number minus one. The copy is always
        /// requested with PrintType.Laser.
        /// </summary>
        public void PrintRecCopy(int? number)
        {
            try
            {
                lock (_sync)
                {
                    uint recNumber = 0;
                    if (number == null || number < 1)
                    {
                        try
                        {
                            recNumber = _driverManager.Service.NextChequeNumber() - 1;
                        }
                        catch (Exception)
                        {
                            // If the device cannot report the next number, the error says no
                            // receipt number was given. The outer catch wraps it again, so the
                            // caller sees both message prefixes.
                            throw new FiscalPrinterException("Не указан номер чека!");
                        }
                    }
                    else
                    {
                        recNumber = (uint)number.Value;
                    }

                    _driverManager.Service.GetCopyReceipt(new CopyRecReqInfo()
                    {
                        PrintType = PrintType.Laser,
                        ReceiptNumber = recNumber,
                    });
                }
            }
            catch (Exception e)
            {
                throw new FiscalPrinterException("Ошибка печати копии чека! " + e.Message, e);
            }
        }

        /// <summary>
        /// Reading a receipt copy as text is not supported, so this always throws.
        /// </summary>
        public string ReadRecCopy(int? number)
        {
            throw new FiscalPrinterException($"Операция не поддерживается!");
        }

        /// <summary>
        /// A non-master desk may print a zero receipt only while its session is open. On a master
        /// desk the check is skipped.
        /// </summary>
        public void PrintNullRec()
        {
            if (!_masterMod && !SessionOpened)
                throw new FiscalPrinterException("Рабочий день на ПКС не открыт.");

            try
            {
                lock (_sync)
                {
                    // Non-fiscal headers go first, then a bold "Нулевой чек" line. EndReceipt then
                    // completes the document built in _textReceipt.
                    if (_headersNotFiscal.Count > 0)
                        _textReceipt.AddRange(_headersNotFiscal);

                    _textReceipt.Add(new LineEscPosReqInfo(LineEscPosType.Text)
                    {
                        Text = "Нулевой чек",
                        Symbol = ' ',
                        IsBold = true
                    });

                    EndReceipt();
                }
            }
            catch (Exception e)
            {
                throw new FiscalPrinterException("Ошибка печати нулевого чека! " + e.Message, e);
            }
        }

        /// <summary>
        /// Opening the drawer is done only by the master desk; elsewhere the call does nothing.
        /// Device errors are only logged, so a drawer problem never interrupts the caller.
        /// </summary>
        public void OpenDrawer()
        {
            if (!_masterMod)
                return;

            try
            {
                lock (_sync)
                {
                    _driverManager.Service.OpenCashDriver();
                }
            }
            catch (Exception e)
            {
                Log.Write(e, this);
            }
        }

        /// <summary>
        /// Cash deposit, allowed only on the master desk. With currencyId -1 the fiscal currency is
        /// used and sum is converted from minor units. Otherwise the currency must be in _currencys
        /// with a positive Id, and currencySum is sent as given, in major units.
        /// </summary>
        public void CashIn(Money sum, decimal currencySum = 0, int currencyId = -1)
        {
            if (!_masterMod)
                throw new FiscalPrinterException("Операция не доступна в режиме дополнительной кассы");

            try
            {
                lock (_sync)
                {
                    NewDWSumReqInfo newMoneyInReceipt = new NewDWSumReqInfo()
                    {
                        Cashier = _cashierName,
                        Currency = _fisclCurrencyType,
                        Sum = sum.DecimalAmount / 100,
                        BeforeComments = new List<CommentReqInfo>(),
                        AfterComments = new List<CommentReqInfo>(),
                    };

                    // если передана валюта
                    if (currencyId == -1)
                    {
                        newMoneyInReceipt.Currency = _fisclCurrencyType;
                        newMoneyInReceipt.Sum = sum.DecimalAmount / 100;
                    }
                    else if (_currencys.Find(o => o.Id == currencyId).Id > 0)
                    {
                        newMoneyInReceipt.Currency = GetCurrency(currencyId);
                        newMoneyInReceipt.Sum = currencySum;
                    }
                    else
                    {
                        throw new FiscalPrinterException("Ошибка служебного внесения денег! Не удается найти указанную валюту в програмной кассе!");
                    }

                    // вывод заголовка чека
                    if (_headers.Count > 0)
                        newMoneyInReceipt.BeforeComments.AddRange(_headers);

                    // вывод нижнего колонтитула чека
                    if (_isPrintCashDeskId)
                    {
                        newMoneyInReceipt.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Comment, Content = new string('-', _qtyCharsInLine) });
                        // String 2937 is a localized label placed before the desk ID. Its text
                        // comes from CashDeskSysStrings.
                        newMoneyInReceipt.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Comment, Content = $"{CashDeskSysStrings.GetString(2937)} {_cashDeskId}" });
                        newMoneyInReceipt.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Comment, Content = new string('-', _qtyCharsInLine) });
                    }

                    // добавление пользовательского колонтитула
                    if (_footers.Count > 0)
                        newMoneyInReceipt.AfterComments.AddRange(_footers);

                    _driverManager.Service.CreateDeposit(newMoneyInReceipt);
                }
            }
            catch (Exception e)
            {
                throw new FiscalPrinterException("Ошибка служебного внесения денег! " + e.Message, e);
            }
        }

        /// <summary>
        /// Cash withdrawal works the same way as CashIn but ends with CreateWithdraw. The
        /// initializer leaves Currency and Sum unset, so the currency branch below is the only
        /// place they are filled.
        /// </summary>
        public void CashOut(Money sum, decimal currencySum = 0, int currencyId = -1)
        {
            if (!_masterMod)
                throw new FiscalPrinterException("Операция не доступна в режиме дополнительной кассы");

            try
            {
                lock (_sync)
                {
                    NewDWSumReqInfo newMoneyInReceipt = new NewDWSumReqInfo()
                    {
                        Cashier = _cashierName,
                        BeforeComments = new List<CommentReqInfo>(),
                        AfterComments = new List<CommentReqInfo>(),
                    };

                    // если передана валюта
                    if (currencyId == -1)
                    {
                        newMoneyInReceipt.Currency = _fisclCurrencyType;
                        newMoneyInReceipt.Sum = sum.DecimalAmount / 100;
                    }
                    else if (_currencys.Find(o => o.Id == currencyId).Id > 0)
                    {
                        newMoneyInReceipt.Currency = GetCurrency(currencyId);
                        newMoneyInReceipt.Sum = currencySum;
                    }
                    else
                    {
                        // An unknown currency ID stops the withdrawal before anything reaches the
                        // device.
                        throw new FiscalPrinterException("Ошибка служебного вынесения денег! Не удается найти указанную валюту в програмной кассе!");
                    }

                    // вывод заголовка чека
                    if (_headers.Count > 0)
                        newMoneyInReceipt.BeforeComments.AddRange(_headers);

                    // вывод нижнего колонтитула чека
                    if (_isPrintCashDeskId)
                    {
                        newMoneyInReceipt.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Comment, Content = new string('-', _qtyCharsInLine) });
                        newMoneyInReceipt.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Comment, Content = $"{CashDeskSysStrings.GetString(2937)} {_cashDeskId}" });
                        newMoneyInReceipt.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Comment, Content = new string('-', _qtyCharsInLine) });
                    }

                    // добавление пользовательского колонтитула
                    if (_footers.Count > 0)
                        newMoneyInReceipt.AfterComments.AddRange(_footers);

                    _driverManager.Service.CreateWithdraw(newMoneyInReceipt);
                }
            }
            catch (Exception e)
            {
                throw new FiscalPrinterException("Ошибка служебного вынесения денег! " + e.Message, e);
            }
        }

        /// <summary>
        /// Money paid out to a customer. Unlike CashIn and CashOut it has no master-desk check and
        /// always uses the fiscal currency, with sum converted from minor units.
        /// </summary>
        public void CreateClientWithdraw(Money sum)
        {
            try
            {
                lock (_sync)
                {
                    NewDWSumReqInfo newMoneyInReceipt = new NewDWSumReqInfo()
                    {
                        Cashier = _cashierName,
                        BeforeComments = new List<CommentReqInfo>(),
                        AfterComments = new List<CommentReqInfo>(),
                        Currency = _fisclCurrencyType,
                        Sum = sum.DecimalAmount / 100,
                    };

                    // вывод заголовка чека
                    if (_headers.Count > 0)
                        newMoneyInReceipt.BeforeComments.AddRange(_headers);

                    // вывод нижнего колонтитула чека
                    if (_isPrintCashDeskId)
                    {
                        newMoneyInReceipt.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Comment, Content = new string('-', _qtyCharsInLine) });
                        newMoneyInReceipt.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Comment, Content = $"{CashDeskSysStrings.GetString(2937)} {_cashDeskId}" });
                        newMoneyInReceipt.AfterComments.Add(new CommentReqInfo() { CommentType = CommentReqType.Comment, Content = new string('-', _qtyCharsInLine) });
                    }

                    // добавление пользовательского колонтитула
                    if (_footers.Count > 0)
                        newMoneyInReceipt.AfterComments.AddRange(_footers);

                    _driverManager.Service.CreateClientWithdraw(newMoneyInReceipt);
                }
            }
            catch (Exception e)
            {
                throw new FiscalPrinterException("Ошибка выдачи денег покупателю! " + e.Message, e);
            }
        }

        /// <summary>
        /// Reads the cash-drawer balance for one currency. If GetCurrency yields null, the enum's
        /// default value is queried instead. Only the first returned entry counts, and a null or
        /// empty reply gives 0.
        /// </summary>
        public decimal GetCashSum(int currencyId)
        {
            try
            {
                lock (_sync)
                {
                    List<CashInSumRespInfo> resp = _driverManager.Service.GetCashIn(GetCurrency(currencyId).GetValueOrDefault());
                    if (resp == null || resp.Count == 0)
                        return 0;

                    return resp[0].Sum;
                }
            }
            catch (Exception e)
            {
                throw new FiscalPrinterException("Ошибка чтения суммы в денежном ящике! " + e.Message, e);
            }
        }

        /// <summary>
        /// Opens a shift in one of three ways: restaurant, multi-currency with rates, or plain. A
        /// non-master desk passes only if the session is already open. A VelleRelKassaException of
        /// type ShiftExceed is swallowed, so the call returns normally in that case.
        /// </summary>
        public void OpenWorkDay()
        {
            if (!_masterMod && !SessionOpened)
                throw new FiscalPrinterException("Рабочий день на ПКС не открыт. Откройте на основной кассе.");

            try
            {
                lock (_sync)
                {
                    if (_restaurantMode) // если режим ресторанного обслуживания
                    {
                        _driverManager.Service.OpenShift(new OpenShiftReqInfo()
                        {
                            Type = OpenShiftType.Restaurant
                        });
                    }
                    else if (_isUseMultyPayment) // если используется мультивалютность, передается информация о курсе
                    {
                        // Rates are built for every non-base currency. The multiplier is 10 or 100
                        // when the current cash profile lists the currency, otherwise 1. For
                        // example, rate 0.35 with multiplier 100 is sent as Sum 35, Per 100.
                        // Currencies that GetCurrency cannot map are left out.
                        QuaneRen.MP2003.CashDesk.Globals.CashProfile profile = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile;
                        Dictionary<CurrencyType, RateReqInfo> rates = new Dictionary<CurrencyType, RateReqInfo>();
                        foreach (PrinterCurrency currency in _currencys)
                        {
                            if (!currency.IsBaseCurrency)
                            {
                                int per = 1;
                                if (profile.Parameters.CurrencyPer10.Contains(currency.Id))
                                    per = 10;
                                else if (profile.Parameters.CurrencyPer100.Contains(currency.Id))
                                    per = 100;

                                CurrencyType? currencyId = GetCurrency(currency.Id);
                                if (currencyId != null)
                                {
                                    // Two currencies mapping to the same CurrencyType would make
                                    // Add throw, which reaches the caller as a shift-opening
                                    // error.
                                    rates.Add((CurrencyType)currencyId, new RateReqInfo()
                                    {
                                        Sum = currency.Rate * per,
                                        Per = per
                                    });
                                }
                            }
                        }

                        _driverManager.Service.OpenShift(new OpenShiftReqInfo()
                        {
                            Type = OpenShiftType.OpenMultyCurrency,
                            Rates = rates
                        });
                    }
                    else
                    {
                        _driverManager.Service.OpenShift(new OpenShiftReqInfo()
                        {
                            Type = OpenShiftType.Open
                        });
                    }
                }
            }
            catch (VelleRelKassaException e)
            {
                // Any other VelleRelKassaException type, or any other exception, is reported as a
                // failure to open the work day.
                if (e.ExceptionType != ExceptionType.ShiftExceed)
                    throw new FiscalPrinterException("Ошибка открытия рабочего дня! " + e.Message, e);
            }
            catch (Exception e)
            {
                throw new FiscalPrinterException("Ошибка открытия рабочего дня! " + e.Message, e);
            }
        }

        /// <summary>
        /// Cancels an order only in restaurant mode; otherwise the method does nothing. First it
        /// checks the service, handles previously unsent operations and clears info, then cancels
        /// only if the order is listed. An unknown order number is ignored.
        /// </summary>
        public void CancelOrder(string orderNum)
        {
            try
            {
                lock (_sync)
                {
                    if (_restaurantMode)
                    {
                        _driverManager.CheckService();
                        CheckRestaurantNotSendInfo(); // проверяем что все "неотправленные" методы были отправлены
                        ClearInfo();

                        var orders = _driverManager.Service.GetOrders();
                        var orderInfo = orders.Find(x => x.OrderId == orderNum);
                        if (orderInfo != null)
                        {
                            _driverManager.Service.CancelOrder(orderNum);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // On any failure the cancellation is stored as an unsent operation. This is the
                // same mechanism that CheckRestaurantNotSendInfo processes at the start of this
                // method. The error is then rethrown.
                SetRestaurantNotSendInfo(new OperationInfo()
                {
                    Operation = OperationOrderType.CancelOrder,
                    OrderNum = orderNum
                });

                throw new FiscalPrinterException("Ошибка отмены заказа! " + e.Message, e);
            }
        }
        #endregion
    }
}
