/*
 * Converts cash-desk orders, payments, currencies, taxes and free-text lines into JalveVik request
 * objects, and sends restaurant orders through _driverManager.Service. SetOrder builds an order
 * request item by item. On any failure it passes that request to SetRestaurantNotSendInfo, so that
 * CheckRestaurantNotSendInfo can later replay it from JSON files. SetOrder and BillOrder both run
 * that replay under _sync before their own service call, so queued operations reach the service
 * ahead of new ones. The private helpers map local enums and numeric codes to service enums, and
 * shape payment lines, change lines and printed comment lines.
 */
using QuaneRen.Devices;
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO.Ports;
using QuaneRen.Devices.Printers;
using QuaneRen.Globals.Units;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.CashDeskSys;

namespace DorraLio
{
    public partial class MidaRexFiscalPrinter : IPcsFiscalPrinter
    {
        /// <summary>
        /// Sends the order to the service as a create-or-edit request, but only in restaurant mode.
        /// A null order, disabled restaurant mode, or an order whose items are all cancelled
        /// returns without contacting the service. For some items it writes ItemType, ArtName and
        /// UnitPrice back into the caller's item objects.
        /// </summary>
        public void SetOrder(PrinterOrderInfo order)
        {
            // Declared outside the try so that the catch can queue whatever request was built. It
            // is still null if the failure happens before the object initializer completes.
            JalveVik.Model.Request.NewOrderReqInfo o = null;
            try
            {
                lock (_sync)
                {
                    if (!_restaurantMode)
                    {
                        return;
                    }

                    if (order == null)
                    {
                        return;
                    }

                    o = new JalveVik.Model.Request.NewOrderReqInfo
                    {
                        Cashier = order.Waiter,
                        OrderId = order.OrderNum,
                        Table = (uint)order.TableNum,
                        Place = (uint)order.PlaceNum,
                        Items = new List<JalveVik.Model.Request.ReceiptItemReqInfo>()
                    };

                    // Sums the receipt-level discounts that are not spread onto positions; the
                    // total is sent once as o.Discount.
                    Money discount = new Money();
                    foreach (var e in order.Items)
                    {
                        if (e.Cancelled)
                        {
                            continue;
                        }

                        Money itemRecDisc = e.Discount;
                        // With per-position discount printing, the item's share of the receipt
                        // discount is added to its own discount; otherwise it goes into the order
                        // total. A zero or negative RecDiscount is ignored on both paths.
                        if (_printDiscountEachPosition && e.RecDiscount.DecimalAmount > 0)
                        {
                            itemRecDisc += e.RecDiscount;
                        }
                        else if (e.RecDiscount.DecimalAmount > 0)
                        {
                            discount += e.RecDiscount;
                        }

                        decimal quantity;
                        // Pieces and packs count as whole units. Any other quantity type is
                        // divided by 1000, so an Amount of 1500 becomes 1.5.
                        if (e.Count.Type == Quantity.QuantityTypes.Pieces ||
                            e.Count.Type == Quantity.QuantityTypes.Pack)
                            quantity = e.Count.Amount;
                        else
                            quantity = e.Count.Amount / 1000m;

                        // number is the quantity the device receives; for marked goods it may be
                        // forced to 1 below.
                        decimal number = quantity;
                        string id = null;
                        string barcode = null;
                        Dictionary<JalveVik.Model.Enum.ScanCodeItemType, string> scanCode = null;
                        // A marked item on a sale receipt whose serial (Si) and Ukz are both blank
                        // after trimming is treated as a Ukz item and sent by its Gtin only. The
                        // ItemType change is written back to the caller's item.
                        if (e.ItemType == ReceiptItemType.Ukz ||
                            (_receiptType == ReceiptType.SaleReceipt &&
                             e.ItemType == ReceiptItemType.MarkItem &&
                             string.IsNullOrEmpty(e.Si?.Trim()) &&
                             string.IsNullOrEmpty(e.Ukz?.Trim())
                            ))
                        {
                            e.ItemType = ReceiptItemType.Ukz;
                            barcode = e.Gtin;
                        }
                        else if (e.ItemType == ReceiptItemType.MarkItem)
                        {
                            // Marked goods carry their codes in ScanCode, not Code. The Gtin is
                            // always added, and serial and Ukz are added only when non-blank. They
                            // are checked after trimming but stored untrimmed.
                            scanCode = new Dictionary<JalveVik.Model.Enum.ScanCodeItemType, string>
                            {
                                { JalveVik.Model.Enum.ScanCodeItemType.Gtin, e.Gtin }
                            };

                            if (!string.IsNullOrEmpty(e.Si?.Trim()))
                            {
                                scanCode.Add(JalveVik.Model.Enum.ScanCodeItemType.Serial, e.Si);
                            }

                            if (!string.IsNullOrEmpty(e.Ukz?.Trim()))
                            {
                                scanCode.Add(JalveVik.Model.Enum.ScanCodeItemType.Ukz, e.Ukz);
                            }

                            // When weight must not be sent for marked goods, any quantity other
                            // than 1 is collapsed into one unit priced at the line's Cost, and the
                            // real price and quantity move into the name. Example: UnitPrice 1250
                            // and quantity 1.5 turn name X into "X {12.50*1.500}", with the
                            // decimal separator taken from the current culture. The doubled braces
                            // in the format string print literal braces.
                            if (!_isSendWeightFromMarkItem && number != 1m)
                            {
                                e.ArtName = string.Format("{0} {{{1:0.00}*{2:0.000}}}", e.ArtName, e.UnitPrice.DecimalAmount / 100, number);
                                number = 1m;
                                e.UnitPrice = e.Cost;
                                // Id is set only in this collapsed case; every other item is sent
                                // with a null Id.
                                id = e.Id.ToString("0");
                            }
                        }
                        else if (e.ItemType == ReceiptItemType.Weight)
                        {
                            // Weight goods get a code of "2" plus LocalCode, right-padded with
                            // zeros to 14 characters, so LocalCode 12345 gives 21234500000000. A
                            // code already 14 characters or longer is kept whole.
                            barcode = "2" + e.LocalCode;
                            if (barcode.Length < 14)
                            {
                                barcode += new string('0', 14 - barcode.Length);
                            }
                        }
                        else
                        {
                            // Other goods use BarCode, falling back to ArtCode formatted without
                            // decimals when BarCode is null or empty.
                            barcode = string.IsNullOrEmpty(e.BarCode) ? e.ArtCode.ToString("0") : e.BarCode;
                        }


                        // Money amounts are divided by 100 for the service, so 1250 becomes 12.50.
                        // A zero item discount is sent as null, and SectionId is filled only when
                        // _isSendSection is set.
                        o.Items.Add(
                            new JalveVik.Model.Request.ReceiptItemReqInfo
                            {
                                CodeType = GetCodeType(e.ItemType),
                                Code = barcode?.Trim(),
                                Name = e.ArtName,
                                Price = e.UnitPrice.DecimalAmount / 100,
                                Discount = itemRecDisc.Amount == 0 ? null : (decimal?)(itemRecDisc.DecimalAmount / 100),
                                Quantity = number,
                                TaxRate = GetPrinterTax(e.TaxGrp),
                                ScanCode = scanCode,
                                SectionId = !_isSendSection ? null : (byte?)e.DepartmenCode,
                                Id = id
                            });
                    }

                    // The order-level discount is assigned only when positive; otherwise it is
                    // left unset.
                    if (discount.DecimalAmount > 0)
                        o.Discount = discount.DecimalAmount / 100;

                    // An order whose items are all cancelled is neither sent nor queued, because
                    // this return happens inside the try without an exception.
                    if (o.Items.Count == 0)
                    {
                        return;
                    }

                    _driverManager.CheckService();
                    // Queued operations are replayed before this order is sent, so they reach the
                    // device first. If the replay throws, the catch below queues this order as
                    // well.
                    CheckRestaurantNotSendInfo();
                    _driverManager.Service.CreateOrEditOrder(o);
                }
            }
            catch (Exception e)
            {
                // Every failure, including one during replay, hands the request (possibly still
                // null) to SetRestaurantNotSendInfo as a SetOrder operation. It then rethrows,
                // wrapped in FiscalPrinterException with the original as the inner exception.
                // Replay skips SetOrder entries whose OrderInfo is null.
                SetRestaurantNotSendInfo(new OperationInfo() { Operation = OperationOrderType.SetOrder, OrderInfo = o });
                throw new FiscalPrinterException("Ошибка сохранения заказа в ПКС! " + e.Message, e);
            }
        }

        /// <summary>
        /// Asks the service to bill an existing order, with configured headers printed before it
        /// and footers after it. The open-session check is skipped in master mode and runs outside
        /// the lock. Outside restaurant mode nothing else happens. Unlike SetOrder, a failure here
        /// is only wrapped and rethrown, not queued.
        /// </summary>
        public void BillOrder(string orderNum)
        {
            if (!_masterMod && !SessionOpened)
            {
                throw new FiscalPrinterException("Рабочий день на ПКС не открыт.");
            }

            try
            {
                lock (_sync)
                {
                    if (!_restaurantMode)
                    {
                        return;
                    }

                    // Replays queued edits and cancellations first, so they reach the device
                    // before the bill request.
                    CheckRestaurantNotSendInfo();

                    var billOrderReqInfo = new JalveVik.Model.Request.BillOrderReqInfo
                    {
                        OrderId = orderNum,
                        AfterComments = new List<JalveVik.Model.Request.CommentReqInfo>(),
                        BeforeComments = new List<JalveVik.Model.Request.CommentReqInfo>()
                    };

                    if (_headers.Count > 0)
                        billOrderReqInfo.BeforeComments.AddRange(_headers);

                    // The cash desk number is framed by two dashed lines of _qtyCharsInLine
                    // characters and placed ahead of the footers in AfterComments.
                    if (_isPrintCashDeskId)
                    {
                        billOrderReqInfo.AfterComments.Add(
                            new JalveVik.Model.Request.CommentReqInfo()
                            {
                                CommentType = JalveVik.Model.Enum.CommentReqType.NoFormattedText,
                                Content = new string('-', _qtyCharsInLine)
                            });

                        billOrderReqInfo.AfterComments.Add(new JalveVik.Model.Request.CommentReqInfo()
                        {
                            CommentType = JalveVik.Model.Enum.CommentReqType.NoFormattedText,
                            Content = string.Format("{0} {1}", CashDeskSysStrings.GetString(CashDeskSysStringResources.CashDeskCaptionNo), _cashDeskId)
                        });

                        billOrderReqInfo.AfterComments.Add(new JalveVik.Model.Request.CommentReqInfo()
                        {
                            CommentType = JalveVik.Model.Enum.CommentReqType.NoFormattedText,
                            Content = new string('-', _qtyCharsInLine)
                        });
                    }

                    if (_footers.Count > 0)
                        billOrderReqInfo.AfterComments.AddRange(_footers);

                    // The bill request is sent without the CheckService call that SetOrder makes
                    // before its request.
                    _driverManager.Service.BillOrder(billOrderReqInfo);
                }
            }
            catch (Exception e)
            {
                throw new FiscalPrinterException("Ошибка сохранения заказа в ПКС! " + e.Message, e);
            }
        }

        /// <summary>
        /// Проверка размера чека в ПКС
        /// </summary>
        public bool CheckSizeReceipt(int qtyAllItems, int qtyUkz, int qtySi)
        {
            try
            {
                // The estimate subtracts fixed and per-line costs from the receipt memory. The
                // base is 16880, or 20 times that (337600) when _versionToken is "4".
                int allMemorySize = 16880;// память чека

                if (_versionToken == "4")//если версия токена 4, у нас есть доп память
                {
                    allMemorySize = 20 * allMemorySize;
                }

                // 116 is taken once, plus 80 per item, 64 per Ukz and 256 per serial. Example with
                // the base size: 100 items, 10 Ukz and 10 serials leave 16880 - 116 - 8000 - 640 -
                // 2560 = 5564, so the result is true. Only a negative remainder gives false;
                // exactly 0 still fits.
                long payloadMaxSize = allMemorySize - 116 - (qtyAllItems * 80)
                    - (qtyUkz * 64) - (qtySi * 256);


                if (payloadMaxSize < 0)
                    return false;

                return true;
            }
            catch (Exception e)
            {
                throw new FiscalPrinterException("Ошибка расчета количества позиций в чеке! " + e.Message, e);
            }
        }
        /// <summary>
        /// Resets the per-document state. _textHeaderDoc, _textDoc, _barcodes and _textReceipt are
        /// emptied in place, while _receiptType, _saleReceipt, _refundReceipt, _nullabelReceipt and
        /// _payOrder are set to null.
        /// </summary>
        void ClearInfo()
        {
            _textHeaderDoc.Clear();
            _textDoc.Clear();
            _receiptType = null;
            _barcodes.Clear();
            _saleReceipt = null;
            _refundReceipt = null;
            _nullabelReceipt = null;
            _payOrder = null;
            _textReceipt.Clear();
        }



        /// <summary>
        /// Maps item kinds to service code types. Ukz items are sent with the Weight code type, and
        /// General and any unlisted kind become Undefined.
        /// </summary>
        private JalveVik.Model.Enum.CodeItemType GetCodeType(ReceiptItemType codeType)
        {
            switch (codeType)
            {
                case ReceiptItemType.General: return JalveVik.Model.Enum.CodeItemType.Undefined;
                case ReceiptItemType.Weight: return JalveVik.Model.Enum.CodeItemType.Weight;
                case ReceiptItemType.Alco: return JalveVik.Model.Enum.CodeItemType.Alco;
                case ReceiptItemType.Collective: return JalveVik.Model.Enum.CodeItemType.Collective;
                case ReceiptItemType.MarkItem: return JalveVik.Model.Enum.CodeItemType.ScanCode;
                case ReceiptItemType.Ukz: return JalveVik.Model.Enum.CodeItemType.Weight;
                default: return JalveVik.Model.Enum.CodeItemType.Undefined;
            }
        }
        /// <summary>
        /// Returns null for goods without VAT and for any unlisted group, so those lines carry no
        /// tax rate. The listed VAT groups map to the matching service rates.
        /// </summary>
        private JalveVik.Model.Enum.TaxRateType? GetPrinterTax(QuaneRen.Devices.Printers.TaxGrp tax)
        {
            switch (tax)
            {
                case QuaneRen.Devices.Printers.TaxGrp.WithoutNDS: return null;
                case QuaneRen.Devices.Printers.TaxGrp.VAT18: return JalveVik.Model.Enum.TaxRateType.NDS18p100;
                case QuaneRen.Devices.Printers.TaxGrp.VAT0: return JalveVik.Model.Enum.TaxRateType.NDS0p0;
                case QuaneRen.Devices.Printers.TaxGrp.VAT10: return JalveVik.Model.Enum.TaxRateType.NDS10p110;
                case QuaneRen.Devices.Printers.TaxGrp.VAT20: return JalveVik.Model.Enum.TaxRateType.NDS20p120;
                default: return null;
            }
        }
        /// <summary>
        /// Returns the configured display name for the payment type, or null when none is
        /// configured.
        /// </summary>
        private string GetPaymentName(PaymentType paymentType)
        {
            if (_namePayments.ContainsKey(paymentType))
                return _namePayments[paymentType];
            return null;
        }

        /// <summary>
        /// Cash and Credit1 map directly. Any other type maps to Card only when _additionalPayments
        /// holds it with the value false; a true entry or no entry gives Other.
        /// </summary>
        private JalveVik.Model.Enum.PaymentType GetPrinterPaymentType(PaymentType paymentType)
        {
            switch (paymentType)
            {
                case PaymentType.Cash: return JalveVik.Model.Enum.PaymentType.Cash;
                case PaymentType.Credit1: return JalveVik.Model.Enum.PaymentType.Card;
                default:
                    if (_additionalPayments.ContainsKey(paymentType) && !_additionalPayments[paymentType])
                    {
                        return JalveVik.Model.Enum.PaymentType.Card;
                    }
                    else
                    {
                        return JalveVik.Model.Enum.PaymentType.Other;
                    }
            }
        }

        /// <summary>
        /// Multi-currency mode requires both the payment's flag and _isUseMultyPayment. In that
        /// mode each qualifying currency entry becomes a line carrying its currency and its raw
        /// Sum. Otherwise one line is built per positive sum, in the fixed order Cash, Credit1 to
        /// Credit4, Bonus, Certificate, with the amount divided by 100. Payment types outside that
        /// list are not included on this second path.
        /// </summary>
        private List<JalveVik.Model.Request.ReceiptPaymentReqInfo> GetPayments(
            PrinterPayment payment)
        {
            var payments = new List<JalveVik.Model.Request.ReceiptPaymentReqInfo>();

            if (payment.IsMultyCurrencyPayment && _isUseMultyPayment)
            {
                foreach (var pmnt in payment.CurrencyPayment)
                {
                    var price = _currencys.Find((obj) => { return obj.Id == pmnt.CurrencyId; });

                    // Entries flagged IsDeliverySum are handled by GetChanges instead; zero or
                    // negative sums are skipped.
                    if (!pmnt.IsDeliverySum && pmnt.Sum > 0)
                    {
                        payments.Add(new JalveVik.Model.Request.ReceiptPaymentReqInfo
                        {
                            Currency = GetCurrency(price.Id),
                            Name = _namePayments[pmnt.PaymentType],
                            PaymentType = GetPrinterPaymentType(pmnt.PaymentType),
                            Value = pmnt.Sum,
                        });
                    }
                }
            }
            else
            {
                if (payment.GetSum(PaymentType.Cash).DecimalAmount > 0)
                    payments.Add(new JalveVik.Model.Request.ReceiptPaymentReqInfo
                    {
                        PaymentType = GetPrinterPaymentType(PaymentType.Cash),
                        Value = payment.GetSum(PaymentType.Cash).DecimalAmount / 100,
                        Name = GetPaymentName(PaymentType.Cash)
                    });

                if (payment.GetSum(PaymentType.Credit1).DecimalAmount > 0)
                    payments.Add(new JalveVik.Model.Request.ReceiptPaymentReqInfo
                    {
                        PaymentType = GetPrinterPaymentType(PaymentType.Credit1),
                        Value = payment.GetSum(PaymentType.Credit1).DecimalAmount / 100,
                        Name = GetPaymentName(PaymentType.Credit1)
                    });

                if (payment.GetSum(PaymentType.Credit2).DecimalAmount > 0)
                    payments.Add(new JalveVik.Model.Request.ReceiptPaymentReqInfo
                    {
                        PaymentType = GetPrinterPaymentType(PaymentType.Credit2),
                        Value = payment.GetSum(PaymentType.Credit2).DecimalAmount / 100,
                        Name = GetPaymentName(PaymentType.Credit2)
                    });

                if (payment.GetSum(PaymentType.Credit3).DecimalAmount > 0)
                    payments.Add(new JalveVik.Model.Request.ReceiptPaymentReqInfo
                    {
                        PaymentType = GetPrinterPaymentType(PaymentType.Credit3),
                        Value = payment.GetSum(PaymentType.Credit3).DecimalAmount / 100,
                        Name = GetPaymentName(PaymentType.Credit3)
                    });

                if (payment.GetSum(PaymentType.Credit4).DecimalAmount > 0)
                    payments.Add(new JalveVik.Model.Request.ReceiptPaymentReqInfo
                    {
                        PaymentType = GetPrinterPaymentType(PaymentType.Credit4),
                        Value = payment.GetSum(PaymentType.Credit4).DecimalAmount / 100,
                        Name = GetPaymentName(PaymentType.Credit4)
                    });

                if (payment.GetSum(PaymentType.Bonus).DecimalAmount > 0)
                    payments.Add(new JalveVik.Model.Request.ReceiptPaymentReqInfo
                    {
                        PaymentType = GetPrinterPaymentType(PaymentType.Bonus),
                        Value = payment.GetSum(PaymentType.Bonus).DecimalAmount / 100,
                        Name = GetPaymentName(PaymentType.Bonus)
                    });

                if (payment.GetSum(PaymentType.Certificate).DecimalAmount > 0)
                    payments.Add(new JalveVik.Model.Request.ReceiptPaymentReqInfo
                    {
                        PaymentType = GetPrinterPaymentType(PaymentType.Certificate),
                        Value = payment.GetSum(PaymentType.Certificate).DecimalAmount / 100,
                        Name = GetPaymentName(PaymentType.Certificate)
                    });
            }

            return payments;
        }

        /// <summary>
        /// Collects change lines only in multi-currency mode, from entries flagged IsDeliverySum
        /// with a positive Sum. It returns null rather than an empty list when there are none or
        /// when multi-currency is off, so callers must accept null.
        /// </summary>
        private List<JalveVik.Model.Request.ReceiptChangeReqInfo> GetChanges(PrinterPayment payment)
        {
            List<JalveVik.Model.Request.ReceiptChangeReqInfo> changes = null;
            if (payment.IsMultyCurrencyPayment && _isUseMultyPayment)
            {
                foreach (var pmnt in payment.CurrencyPayment)
                {
                    var price = _currencys.Find((obj) => { return obj.Id == pmnt.CurrencyId; });
                    if (pmnt.IsDeliverySum && pmnt.Sum > 0)
                    {
                        if (changes == null)
                            changes = new List<JalveVik.Model.Request.ReceiptChangeReqInfo>();

                        changes.Add(new JalveVik.Model.Request.ReceiptChangeReqInfo
                        {
                            Currency = GetCurrency(price.Id).Value,
                            Sum = pmnt.Sum
                        });
                    }
                }
            }

            return changes;
        }

        /// <summary>
        /// Turns the queued free-text lines into printed comments framed by two dashed lines of
        /// FiscalCommentLineLength characters. With no text it returns an empty list, not null.
        /// </summary>
        private List<JalveVik.Model.Request.CommentReqInfo> GetTextDocInfo()
        {
            List<JalveVik.Model.Request.CommentReqInfo> commentReqInfos = new List<JalveVik.Model.Request.CommentReqInfo>();

            if (_textDoc != null && _textDoc.Count > 0)
            {
                commentReqInfos.Add(
                    new JalveVik.Model.Request.CommentReqInfo()
                    {
                        CommentType = JalveVik.Model.Enum.CommentReqType.NoFormattedText,
                        Content = new string('-', _features.FiscalCommentLineLength)
                    });

                foreach (string str in _textDoc)
                {
                    string s = str;

                    // Text between two {bc} markers yields an EAN13 barcode comment, centered at
                    // _widthBarcode and added before the rest of the line. For example,
                    // "A{bc}123{bc}B" gives barcode 123 followed by text "AB". Only the first pair
                    // of markers is handled; any later markers stay in the text.
                    if (s.Contains("{bc}"))
                    {
                        string bc = s.Contains("{bc}") ? s.Substring(s.IndexOf("{bc}", StringComparison.Ordinal) + "{bc}".Length) : string.Empty;
                        // bc becomes empty when no second marker follows or when the markers are
                        // adjacent. The line is then printed unchanged, markers included, unless
                        // it is blank.
                        bc = bc.Contains("{bc}") ? bc.Substring(0, bc.IndexOf("{bc}", StringComparison.Ordinal)) : string.Empty;

                        if (!string.IsNullOrEmpty(bc))
                        {
                            string str1 = s;
                            string prefix = str1.Substring(0, str1.IndexOf("{bc}", StringComparison.Ordinal));
                            str1 = str1.Substring(str1.IndexOf("{bc}", StringComparison.Ordinal) + "{bc}".Length);
                            str1 = str1.Substring(str1.IndexOf("{bc}", StringComparison.Ordinal) + "{bc}".Length);

                            s = prefix + str1;

                            commentReqInfos.Add(
                                new JalveVik.Model.Request.CommentReqInfo
                                {
                                    CommentType = JalveVik.Model.Enum.CommentReqType.Barcode,
                                    BarcodeType = JalveVik.Model.Enum.BarcodeCommentType.EAN13,
                                    Content = bc,
                                    Align = JalveVik.Model.Enum.AlignCommentType.Center,
                                    Width = _widthBarcode,
                                });
                        }

                        // A line that held only a barcode is not printed as an empty text line.
                        // Blank lines without markers are still printed.
                        if (string.IsNullOrEmpty(s.Trim()))
                            continue;
                    }

                    commentReqInfos.Add(
                        new JalveVik.Model.Request.CommentReqInfo
                        {
                            CommentType = JalveVik.Model.Enum.CommentReqType.NoFormattedText,
                            Content = s
                        });
                }

                commentReqInfos.Add(
                    new JalveVik.Model.Request.CommentReqInfo()
                    {
                        CommentType = JalveVik.Model.Enum.CommentReqType.NoFormattedText,
                        Content = new string('-', _features.FiscalCommentLineLength)
                    });
            }

            return commentReqInfos;
        }



        /// <summary>
        /// Метод запуска потока - таймера для закрытия показа кьюар-кода
        /// </summary>
        private void StartClearLinqThread()
        {
            // Blocks the running thread for _showQrTimeout seconds, with no wait when the value is
            // zero or negative. It then closes the additional display message through the shared
            // device manager instance.
            if (_showQrTimeout > 0)
                System.Threading.Thread.Sleep(_showQrTimeout * 1000);

            QuaneRen.MP2003.CashDesk.CashDeskSys.DeviceManager.GetUniqueInstance().IndicatorManager.CloseAddDisplayMessage();
        }

        /// <summary>
        /// Maps a numeric currency id to the service enum, and unlisted ids give null. 051 is an
        /// ordinary decimal literal (51) in C#. GetCurrencyId below reverses this mapping for all
        /// eighteen listed currencies.
        /// </summary>
        private JalveVik.Model.Enum.CurrencyType? GetCurrency(int currencyId)
        {
            switch (currencyId)
            {
                case 933: return JalveVik.Model.Enum.CurrencyType.BYN;
                case 840: return JalveVik.Model.Enum.CurrencyType.USD;
                case 978: return JalveVik.Model.Enum.CurrencyType.EUR;
                case 643: return JalveVik.Model.Enum.CurrencyType.RUB;
                case 156: return JalveVik.Model.Enum.CurrencyType.CNY;
                case 985: return JalveVik.Model.Enum.CurrencyType.PLN;
                case 980: return JalveVik.Model.Enum.CurrencyType.UAH;
                case 826: return JalveVik.Model.Enum.CurrencyType.GBP;
                case 392: return JalveVik.Model.Enum.CurrencyType.JPY;
                case 756: return JalveVik.Model.Enum.CurrencyType.CHF;
                case 051: return JalveVik.Model.Enum.CurrencyType.AMD;
                case 944: return JalveVik.Model.Enum.CurrencyType.AZM;
                case 981: return JalveVik.Model.Enum.CurrencyType.GEL;
                case 417: return JalveVik.Model.Enum.CurrencyType.KGS;
                case 398: return JalveVik.Model.Enum.CurrencyType.KZT;
                case 972: return JalveVik.Model.Enum.CurrencyType.TJS;
                case 795: return JalveVik.Model.Enum.CurrencyType.TMT;
                case 860: return JalveVik.Model.Enum.CurrencyType.UZS;
                default: return null;
            }
        }

        /// <summary>
        /// Returns null for enum values that have no listed id.
        /// </summary>
        private int? GetCurrencyId(JalveVik.Model.Enum.CurrencyType currency)
        {
            switch (currency)
            {
                case JalveVik.Model.Enum.CurrencyType.BYN: return 933;
                case JalveVik.Model.Enum.CurrencyType.USD: return 840;
                case JalveVik.Model.Enum.CurrencyType.EUR: return 978;
                case JalveVik.Model.Enum.CurrencyType.RUB: return 643;
                case JalveVik.Model.Enum.CurrencyType.CNY: return 156;
                case JalveVik.Model.Enum.CurrencyType.PLN: return 985;
                case JalveVik.Model.Enum.CurrencyType.UAH: return 980;
                case JalveVik.Model.Enum.CurrencyType.GBP: return 826;
                case JalveVik.Model.Enum.CurrencyType.JPY: return 392;
                case JalveVik.Model.Enum.CurrencyType.CHF: return 756;
                case JalveVik.Model.Enum.CurrencyType.AMD: return 051;
                case JalveVik.Model.Enum.CurrencyType.AZM: return 944;
                case JalveVik.Model.Enum.CurrencyType.GEL: return 981;
                case JalveVik.Model.Enum.CurrencyType.KGS: return 417;
                case JalveVik.Model.Enum.CurrencyType.KZT: return 398;
                case JalveVik.Model.Enum.CurrencyType.TJS: return 972;
                case JalveVik.Model.Enum.CurrencyType.TMT: return 795;
                case JalveVik.Model.Enum.CurrencyType.UZS: return 860;
                default: return null;
            }
        }

        /// <summary>
        /// Replays operations saved as JSON files under _restaurantPath and deletes each file once
        /// its operation is handled. Nothing is replayed outside restaurant mode, when the token
        /// reports no shift, when the shift opened 24 or more hours ago, or when the folder is
        /// missing.
        /// </summary>
        private void CheckRestaurantNotSendInfo()
        {
            if (!_restaurantMode) return;

            // Each call starts with a token-state request to the service, even when no files are
            // waiting.
            JalveVik.Model.Response.TokenStateRespInfo tokenState = _driverManager.Service.GetTokenState();
            JalveVik.Model.Response.ShiftStateRespInfo shiftState = tokenState.ShiftState;
            if (shiftState == null)
            {
                return;
            }
            // Shift age is measured against local time. A shift opened 23.5 hours ago still
            // replays; one opened 24 hours ago does not, and its files stay in place.
            TimeSpan hours = System.DateTime.Now - shiftState.ShiftOpenDate;
            if (hours.TotalHours >= 24)
            {
                return;
            }

            if (!System.IO.Directory.Exists(_restaurantPath))
            {
                return;
            }
            System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(_restaurantPath);
            System.IO.FileInfo[] files = dir.GetFiles("*.json");
            // Files are processed in the order produced by FileInfoComparer.
            Array.Sort(files, new FileInfoComparer());
            foreach (System.IO.FileInfo fileInfo in files)
            {
                // If reading, parsing or sending throws, that file is not deleted and the loop
                // stops. The exception reaches the caller, and that file and the later ones are
                // tried again on the next call.
                OperationInfo info = Newtonsoft.Json.JsonConvert.DeserializeObject<OperationInfo>(System.IO.File.ReadAllText(fileInfo.FullName));
                // A cancellation is sent only if the device still lists the order; otherwise the
                // file is just discarded.
                if (info.Operation == OperationOrderType.CancelOrder)
                {
                    var orders = _driverManager.Service.GetOrders();
                    var order = orders.Find(x => x.OrderId == info.OrderNum);
                    if (order != null)
                    {
                        _driverManager.Service.CancelOrder(info.OrderNum);
                    }
                }
                else if (info.Operation == OperationOrderType.SetOrder && info.OrderInfo != null)
                {
                    _driverManager.Service.CreateOrEditOrder(info.OrderInfo);
                }
                // Files with any other operation, or a SetOrder without OrderInfo, are deleted
                // without sending anything.
                fileInfo.Delete();
            }
        }
    }
}
