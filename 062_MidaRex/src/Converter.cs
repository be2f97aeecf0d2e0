/*
 * Translates between the fiscal register's wire DTOs and the library's request/response models in
 * both directions, so neither side depends on the other's shapes. Response DTOs come in as strings
 * and nested dictionaries; they are turned into typed models with decimals parsed under the
 * invariant culture, and the generic Convert picks the receipt class from a ReceiptType. Requests
 * go the other way: decimals are formatted as fixed-point invariant strings and cashier names are
 * cut to 20 characters. Free text passes through EncodingString, so the static CurrentEncoding
 * must be assigned before any request is converted.
 */
using MidaRex.Dto;
using MidaRex.Enum;
using MidaRex.Model.Request;
using MidaRex.Model.Response;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MidaRex
{
    /// <summary>
    /// A stateless set of overloads named Convert, chosen by argument type. Except for
    /// CurrentEncoding, no data is shared between calls, so the conversions can be called in any
    /// order.
    /// </summary>
    public static class Converter
    {
        /// <summary>
        /// The encoding that EncodingString round-trips text through. It starts null, so each
        /// request conversion that encodes a string throws a NullReferenceException until this is
        /// set.
        /// </summary>
        public static Encoding CurrentEncoding { get; set; }

        #region [ ToModels ]

        /// <summary>
        /// Builds the response model for one receipt by switching on receiptType and casting
        /// receiptDto to the matching DTO class. The built object is then cast to TRec with as, so
        /// a TRec that does not match the built class yields null rather than an exception. A
        /// receiptDto of the wrong DTO class becomes null after its as cast, and the next member
        /// access throws a NullReferenceException.
        /// </summary>
        public static TRec Convert<TRec, TRecDto>(ReceiptType receiptType, TRecDto receiptDto) where TRec : BaseReceiptRespInfo
        {
            switch (receiptType)
            {
                // Withdrawals, client withdrawals and deposits all carry one Sum plus the shared
                // header and the optional printable link; Repr may be absent, giving a null Link.
                case ReceiptType.withdraw:
                    var withdrawal = receiptDto as WithdrawDto;
                    return new ReceiptWithdrawRespInfo
                    {
                        Sum = decimal.Parse(withdrawal.Sum, CultureInfo.InvariantCulture),
                        Header = Convert(withdrawal.Header, receiptType),
                        Link = withdrawal.Repr?.Link,
                    } as TRec;
                case ReceiptType.client_withdraw:
                    var clientWithdrawal = receiptDto as ClientWithdrawDto;
                    return new ReceiptClientWithdrawRespInfo()
                    {
                        Sum = decimal.Parse(clientWithdrawal.Sum, CultureInfo.InvariantCulture),
                        Header = Convert(clientWithdrawal.Header, receiptType),
                        Link = clientWithdrawal.Repr?.Link,
                    } as TRec;
                case ReceiptType.deposit:
                    var deposit = receiptDto as DepositDto;
                    return new ReceiptDepositRespInfo()
                    {
                        Sum = decimal.Parse(deposit.Sum, CultureInfo.InvariantCulture),
                        Header = Convert(deposit.Header, receiptType),
                        Link = deposit.Repr?.Link,
                    } as TRec;
                // A rollback carries no single Sum but a split by cash, card and other taxes, plus
                // TargetNum, the number of the receipt it reverses. Totals must be present and
                // each field must be parseable, or decimal.Parse throws.
                case ReceiptType.rollback:
                    var rollback = receiptDto as RollbackDto;
                    return new ReceiptRollbackRespInfo
                    {
                        Header = Convert(rollback.Header, receiptType),
                        Link = rollback.Repr?.Link,
                        CashSum = decimal.Parse(rollback.Totals.CashSum, CultureInfo.InvariantCulture),
                        CardSum = decimal.Parse(rollback.Totals.CardSum, CultureInfo.InvariantCulture),
                        Other = decimal.Parse(rollback.Totals.Other, CultureInfo.InvariantCulture),
                        TargetNum = rollback.TargetNum
                    } as TRec;
                // Each payment and each item is converted by the overloads below in source order,
                // so list positions match the DTO. Totals.CardSum is stored as CashlessSum here,
                // while the rollback case keeps the name CardSum.
                case ReceiptType.money_back:
                    var moneyBack = receiptDto as MoneyBackDto;

                    List<ReceiptItemRespInfo> itemMoneyBachInfos = new List<ReceiptItemRespInfo>();
                    List<ReceiptPaymentRespInfo> paymentMoneyBachInfos = new List<ReceiptPaymentRespInfo>();

                    foreach (var payment in moneyBack.Payments)
                    {
                        paymentMoneyBachInfos.Add(Convert(payment));
                    }
                    foreach (var calculatedItem in moneyBack.Items)
                    {
                        itemMoneyBachInfos.Add(Convert(calculatedItem));
                    }

                    return new ReceiptMoneyBackRespInfo
                    {
                        Header = Convert(moneyBack.Header, receiptType),
                        Link = moneyBack.Repr?.Link,
                        Items = itemMoneyBachInfos,
                        Payments = paymentMoneyBachInfos,
                        Sum = decimal.Parse(moneyBack.Totals.Sum, CultureInfo.InvariantCulture),
                        CashSum = decimal.Parse(moneyBack.Totals.CashSum, CultureInfo.InvariantCulture),
                        CashlessSum = decimal.Parse(moneyBack.Totals.CardSum, CultureInfo.InvariantCulture),
                        OtherSum = decimal.Parse(moneyBack.Totals.OtherSum, CultureInfo.InvariantCulture)
                    } as TRec;
                // Sale is the fullest case. It combines converted items and payments, subtotal
                // discount and markup, per-rate tax sums and the final totals.
                case ReceiptType.sale:
                    var sale = receiptDto as SaleDto;

                    List<ReceiptItemRespInfo> itemInfos = new List<ReceiptItemRespInfo>();
                    List<ReceiptPaymentRespInfo> paymentInfos = new List<ReceiptPaymentRespInfo>();
                    // Tax lines in SubTotals.Taxes can repeat a rate, so they are summed per
                    // TaxRateType rather than added straight to the dictionary, which would throw
                    // on a duplicate key. Example: two lines at one rate with sums "1.20" and
                    // "0.80" leave a single entry of 2.00.
                    Dictionary<TaxRateType, decimal> taxes = new Dictionary<TaxRateType, decimal>();

                    foreach (var payment in sale.Payments)
                    {
                        paymentInfos.Add(Convert(payment));
                    }
                    foreach (var calculatedItem in sale.Items)
                    {
                        itemInfos.Add(Convert(calculatedItem));
                    }
                    foreach (var item in sale.SubTotals.Taxes)
                    {
                        if (taxes.ContainsKey(item.TaxRateType))
                        {
                            taxes[item.TaxRateType] += decimal.Parse(item.Sum, CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            taxes.Add(item.TaxRateType, decimal.Parse(item.Sum, CultureInfo.InvariantCulture));
                        }
                    }

                    return new ReceiptSaleRespInfo
                    {
                        Header = Convert(sale.Header, receiptType),
                        Items = itemInfos,
                        Payments = paymentInfos,
                        Change = sale.Change,
                        Link = sale.Repr?.Link,
                        SubTotalSum = decimal.Parse(sale.SubTotals.Sum, CultureInfo.InvariantCulture),
                        SubTotalChequeDiscount = decimal.Parse(sale.SubTotals.ChequeDiscount, CultureInfo.InvariantCulture),
                        SubTotalChequeMarkup = decimal.Parse(sale.SubTotals.ChequeMarkup, CultureInfo.InvariantCulture),
                        Taxes = taxes,
                        TotalSum = decimal.Parse(sale.Totals.Sum, CultureInfo.InvariantCulture),
                        TotalDiscountSum = decimal.Parse(sale.Totals.Discount, CultureInfo.InvariantCulture),
                        TotalMarkupSum = decimal.Parse(sale.Totals.Markup, CultureInfo.InvariantCulture)
                    } as TRec;
                // Receipt types not handled above give default(TRec), which is null because TRec
                // is constrained to a reference type.
                default:
                    return default;
            }
        }

        /// <summary>
        /// Copies the cheque header field by field. The receipt type is not in the header DTO, so
        /// the caller passes it in and it is stamped onto the result. headerDto must not be null.
        /// </summary>
        public static ReceiptHeaderRespInfo Convert(ChequeHeaderDto headerDto, ReceiptType receiptType)
        {
            return new ReceiptHeaderRespInfo
            {
                Uid = headerDto.Uid,
                Cashier = headerDto.Cashier,
                CompanyName = headerDto.CompanyName,
                DeviceId = headerDto.DeviceId,
                Currency = headerDto.Currency,
                DateTime = headerDto.DateTime,
                Number = headerDto.Number,
                ReceiptType = receiptType,
                SerialNumber = headerDto.SerialNumber,
                ShiftNumber = headerDto.ShiftNumber,
                TradePointName = headerDto.TradePointName,
                Unp = headerDto.Unp
            };
        }

        /// <summary>
        /// Value arrives as an invariant-culture decimal string such as "12.50" and is parsed to
        /// 12.50m; a null or malformed value throws.
        /// </summary>
        public static ReceiptPaymentRespInfo Convert(PaymentDto paymentDto)
        {
            return new ReceiptPaymentRespInfo
            {
                Name = paymentDto.Name,
                PaymentType = paymentDto.PaymentType,
                Value = decimal.Parse(paymentDto.Value, CultureInfo.InvariantCulture),
                Ref = paymentDto.Ref
            };
        }

        /// <summary>
        /// Converts one calculated line item from a receipt response. The item's code comes as a
        /// dictionary keyed by CodeType. A scan code is a JSON list of single-entry dictionaries
        /// and is flattened here into one ScanCodeType-to-string map.
        /// </summary>
        public static ReceiptItemRespInfo Convert(CalculatedItemDto itemDto)
        {
            // These defaults apply when Item.Code is empty: the type stays CodeType.code and the
            // code stays an empty string.
            var codeType = CodeType.code;
            var code = string.Empty;
            Dictionary<ScanCodeType, string> scanCode = null;

            // Each pass overwrites the previous one, so only the last entry of the dictionary is
            // kept if it holds several.
            foreach (var codeDict in itemDto.Item.Code)
            {
                codeType = codeDict.Key;
                code = codeDict.Value.ToString();
            }

            if (codeType == CodeType.scan)
            {
                // The string form of the scan value is parsed as JSON, for example a list of two
                // dictionaries each with one scan type, and these are merged into one dictionary.
                // The same ScanCodeType appearing twice makes Dictionary.Add throw an
                // ArgumentException.
                var scanCodeTemp = JsonConvert.DeserializeObject<List<Dictionary<ScanCodeType, string>>>(code);
                scanCode = new Dictionary<ScanCodeType, string>();

                foreach (var scanCodeDict in scanCodeTemp)
                {
                    foreach (var scanCodeType in scanCodeDict)
                    {
                        scanCode.Add(scanCodeType.Key, scanCodeType.Value);
                    }
                }
            }

            // Price, quantity and the final sum are required and parsed directly. Discount,
            // markup, raw sum and tax become null when their strings are null or empty. Code stays
            // empty for scan items, whose values are in ScanCode instead. For any other code type,
            // ScanCode stays null.
            return new ReceiptItemRespInfo
            {
                Id = itemDto.Item.Id,
                Name = itemDto.Item.Name,
                Price = decimal.Parse(itemDto.Item.Price, CultureInfo.InvariantCulture),
                Quantity = decimal.Parse(itemDto.Item.Quantity, CultureInfo.InvariantCulture),
                Discount = !string.IsNullOrEmpty(itemDto.Item.Discount) ? (decimal?)decimal.Parse(itemDto.Item.Discount, CultureInfo.InvariantCulture) : null,
                Markup = !string.IsNullOrEmpty(itemDto.Item.Markup) ? (decimal?)decimal.Parse(itemDto.Item.Markup, CultureInfo.InvariantCulture) : null,
                TaxRate = itemDto.Item.TaxRate,
                SectionId = itemDto.Item.Section?.Code,
                SectionName = itemDto.Item.Section?.Name,
                CodeType = codeType,
                Code = codeType != CodeType.scan ? code : string.Empty,
                ScanCode = scanCode,
                DiscountValue = !string.IsNullOrEmpty(itemDto.Values.Discount) ? (decimal?)decimal.Parse(itemDto.Values.Discount, CultureInfo.InvariantCulture) : null,
                MarkupValue = !string.IsNullOrEmpty(itemDto.Values.Markup) ? (decimal?)decimal.Parse(itemDto.Values.Markup, CultureInfo.InvariantCulture) : null,
                RawSumValue = !string.IsNullOrEmpty(itemDto.Values.RawSum) ? (decimal?)decimal.Parse(itemDto.Values.RawSum, CultureInfo.InvariantCulture) : null,
                SumValue = decimal.Parse(itemDto.Values.Sum, CultureInfo.InvariantCulture),
                TaxValue = !string.IsNullOrEmpty(itemDto.Values.Tax) ? (decimal?)decimal.Parse(itemDto.Values.Tax, CultureInfo.InvariantCulture) : null,
            };
        }

        /// <summary>
        /// Converts a shift report. A null DTO gives null instead of throwing. Counters and
        /// TotalIncome are keyed by currency name strings, which are parsed into CurrencyType keys.
        /// </summary>
        public static ReportRespInfo Convert(ReportDto reportDto)
        {
            if (reportDto == null)
                return null;

            var reportRespInfo = new ReportRespInfo
            {
                Uid = reportDto.Uid,
                CloseDate = reportDto.CloseDate,
                CompanyName = reportDto.CompanyName,
                DeviceId = reportDto.DeviceId,
                FirstSaleNumber = reportDto.FirstSaleNumber,
                LastSaleNumber = reportDto.LastSaleNumber,
                Number = reportDto.Number,
                OpenDate = reportDto.OpenDate,
                SalesCount = reportDto.SalesCount,
                Unp = reportDto.Unp,
                CurrencyItems = new Dictionary<CurrencyType, ReportCurrencyItemRespInfo>(),
                TotalIncome = new Dictionary<CurrencyType, decimal>()
            };

            // For each currency, every counter group is built only when its DTO part is present,
            // otherwise it is left null. A null counter value gives an item with all groups null.
            // Once a group exists, its Sum and the Card, Cash and Other fields must parse, or
            // decimal.Parse throws.
            foreach (var currencyItem in reportDto.Counters)
            {
                var currencyItemDto = new ReportCurrencyItemRespInfo()
                {
                    Additional = currencyItem.Value?.Additional == null ? null : new AdditionalReportCounterRespInfo()
                    {
                        ThirdParty = currencyItem.Value?.Additional?.ThirdParty == null ? null : new ThirdPartyAdditionalReportCounterRespInfo()
                        {
                            Rollback = currencyItem.Value?.Additional?.ThirdParty?.Rollback == null ? null : new QtySumCounterRespInfo
                            {
                                Count = currencyItem.Value.Additional.ThirdParty.Rollback.Count,
                                Sum = decimal.Parse(currencyItem.Value.Additional.ThirdParty.Rollback.Sum, CultureInfo.InvariantCulture),
                            },
                            Total = currencyItem.Value?.Additional?.ThirdParty?.Total == null ? null : new QtySumCounterRespInfo
                            {
                                Count = currencyItem.Value.Additional.ThirdParty.Total.Count,
                                Sum = decimal.Parse(currencyItem.Value.Additional.ThirdParty.Total.Sum, CultureInfo.InvariantCulture),
                            }
                        }
                    },
                    ClientWithdraws = currencyItem.Value?.ClientWithdraws == null ? null : new QtySumCounterRespInfo
                    {
                        Count = currencyItem.Value.ClientWithdraws.Count,
                        Sum = decimal.Parse(currencyItem.Value.ClientWithdraws.Sum, CultureInfo.InvariantCulture),
                    },
                    Deposits = currencyItem.Value?.Deposits == null ? null : new QtySumCounterRespInfo
                    {
                        Count = currencyItem.Value.Deposits.Count,
                        Sum = decimal.Parse(currencyItem.Value.Deposits.Sum, CultureInfo.InvariantCulture),
                    },
                    MarkingSi = currencyItem.Value?.MarkingSi == null ? null : new QtySumCounterRespInfo()
                    {
                        Count = currencyItem.Value.MarkingSi.Count,
                        Sum = decimal.Parse(currencyItem.Value.MarkingSi.Sum, CultureInfo.InvariantCulture),
                    },
                    MarkingUkz = currencyItem.Value?.MarkingUkz == null ? null : new QtySumCounterRespInfo()
                    {
                        Count = currencyItem.Value.MarkingUkz.Count,
                        Sum = decimal.Parse(currencyItem.Value.MarkingUkz.Sum, CultureInfo.InvariantCulture),
                    },
                    MoneyBacks = currencyItem.Value?.MoneyBacks == null ? null : new PayQtySumCounterRespInfo
                    {
                        Count = currencyItem.Value.MoneyBacks.Count,
                        Sum = decimal.Parse(currencyItem.Value.MoneyBacks.Sum, CultureInfo.InvariantCulture),
                        Card = decimal.Parse(currencyItem.Value.MoneyBacks.Card, CultureInfo.InvariantCulture),
                        Cash = decimal.Parse(currencyItem.Value.MoneyBacks.Cash, CultureInfo.InvariantCulture),
                        Other = decimal.Parse(currencyItem.Value.MoneyBacks.Other, CultureInfo.InvariantCulture),
                    },
                    Rollbacks = currencyItem.Value?.Rollbacks == null ? null : new PayQtySumCounterRespInfo
                    {
                        Count = currencyItem.Value.Rollbacks.Count,
                        Sum = decimal.Parse(currencyItem.Value.Rollbacks.Sum, CultureInfo.InvariantCulture),
                        Card = decimal.Parse(currencyItem.Value.Rollbacks.Card, CultureInfo.InvariantCulture),
                        Cash = decimal.Parse(currencyItem.Value.Rollbacks.Cash, CultureInfo.InvariantCulture),
                        Other = decimal.Parse(currencyItem.Value.Rollbacks.Other, CultureInfo.InvariantCulture),
                    },
                    Sales = currencyItem.Value?.Sales == null ? null : new PayQtySumCounterRespInfo
                    {
                        Count = currencyItem.Value.Sales.Count,
                        Sum = decimal.Parse(currencyItem.Value.Sales.Sum, CultureInfo.InvariantCulture),
                        Card = decimal.Parse(currencyItem.Value.Sales.Card, CultureInfo.InvariantCulture),
                        Cash = decimal.Parse(currencyItem.Value.Sales.Cash, CultureInfo.InvariantCulture),
                        Other = decimal.Parse(currencyItem.Value.Sales.Other, CultureInfo.InvariantCulture),
                    },
                    SiRefund = currencyItem.Value?.SiRefund == null ? null : new QtySumCounterRespInfo
                    {
                        Count = currencyItem.Value.SiRefund.Count,
                        Sum = decimal.Parse(currencyItem.Value.SiRefund.Sum, CultureInfo.InvariantCulture),
                    },
                    SiRollback = currencyItem.Value?.SiRollback == null ? null : new QtySumCounterRespInfo
                    {
                        Count = currencyItem.Value.SiRollback.Count,
                        Sum = decimal.Parse(currencyItem.Value.SiRollback.Sum, CultureInfo.InvariantCulture),
                    },
                    UkzRefund = currencyItem.Value?.UkzRefund == null ? null : new QtySumCounterRespInfo
                    {
                        Count = currencyItem.Value.UkzRefund.Count,
                        Sum = decimal.Parse(currencyItem.Value.UkzRefund.Sum, CultureInfo.InvariantCulture),
                    },
                    UkzRollback = currencyItem.Value?.UkzRollback == null ? null : new QtySumCounterRespInfo
                    {
                        Count = currencyItem.Value.UkzRollback.Count,
                        Sum = decimal.Parse(currencyItem.Value.UkzRollback.Sum, CultureInfo.InvariantCulture),
                    },
                    Withdraws = currencyItem.Value?.Withdraws == null ? null : new QtySumCounterRespInfo
                    {
                        Count = currencyItem.Value.Withdraws.Count,
                        Sum = decimal.Parse(currencyItem.Value.Withdraws.Sum, CultureInfo.InvariantCulture),
                    },
                };

                // This Enum.Parse overload is case-sensitive and throws an ArgumentException for a
                // name that CurrencyType does not define. Two names that resolve to the same
                // currency make Add throw.
                reportRespInfo.CurrencyItems.Add((CurrencyType)System.Enum.Parse(typeof(CurrencyType), currencyItem.Key), currencyItemDto);
            }

            // Total income per currency goes through the same key parsing as the counters; each
            // value is an invariant decimal string.
            foreach (var totalIncome in reportDto.TotalIncome)
            {
                reportRespInfo.TotalIncome.Add((CurrencyType)System.Enum.Parse(typeof(CurrencyType), totalIncome.Key),
                                        decimal.Parse(totalIncome.Value, CultureInfo.InvariantCulture));
            }

            return reportRespInfo;
        }

        #endregion

        #region [ ToDtos ]

        /// <summary>
        /// Builds the request for a cheque carrying only a sum, with no items. The cashier name is
        /// cut to its first 20 characters before encoding, so a 25-character name keeps characters
        /// 0 to 19. Sum is formatted with two decimals, so 100m becomes "100.00".
        /// </summary>
        public static NewSumChequeRequestDto Convert(NewDWSumReqInfo sumReqInfo)
        {
            return new NewSumChequeRequestDto()
            {
                SumChequeData = new SumChequeDataDto()
                {
                    Header = new TokenChequeHeaderDto
                    {
                        Cashier = EncodingString((sumReqInfo.Cashier?.Length ?? 0) > 20 ? sumReqInfo.Cashier.Substring(0, 20) : sumReqInfo.Cashier),
                        Currency = sumReqInfo.Currency,
                    },
                    Sum = sumReqInfo.Sum.ToString("F2", CultureInfo.InvariantCulture),
                    Id = sumReqInfo.Unc
                },
                Comments = Convert(sumReqInfo.BeforeComments, sumReqInfo.AfterComments),
            };
        }

        /// <summary>
        /// Merges the comments printed before and after the receipt body into one DTO. A null list
        /// becomes an empty list, so Before and After are never null. Each comment is converted in
        /// order.
        /// </summary>
        public static CommentsDto Convert(List<CommentReqInfo> beforeComments, List<CommentReqInfo> afterComments)
        {
            List<CommentDto> commentDto1 = new List<CommentDto>();
            List<CommentDto> commentDto2 = new List<CommentDto>();

            if (beforeComments != null)
            {
                foreach (var comment in beforeComments)
                {
                    commentDto1.Add(Convert(comment));
                }
            }
            if (afterComments != null)
            {
                foreach (var comment in afterComments)
                {
                    commentDto2.Add(Convert(comment));
                }
            }

            return new CommentsDto
            {
                Before = commentDto1,
                After = commentDto2
            };
        }

        /// <summary>
        /// Converts one print comment and changes the caller's CommentReqInfo while doing so.
        /// Content is overwritten, and Dh and Dw may be set to true, so the passed object no longer
        /// holds its original values afterwards.
        /// </summary>
        public static CommentDto Convert(CommentReqInfo comment)
        {
            // Barcode content is sent as the Base64 of its UTF-8 bytes, so "123" goes out as
            // "MTIz". Comment types other than Barcode and Text keep their content as given.
            if (comment.CommentType == CommentReqType.Barcode)
            {
                comment.Content = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(comment.Content));
            }
            if (comment.CommentType == CommentReqType.Text)
            {
                // The {bold} marker is removed wherever it appears and turns on both Dh and Dw.
                // For example, "{bold}Total" prints "Total" with both flags set. Text content must
                // not be null, or Contains throws.
                if (comment.Content.Contains("{bold}"))
                {
                    comment.Content = comment.Content.Replace("{bold}", string.Empty);
                    comment.Dh = true;
                    comment.Dw = true;
                }
                // Encoding happens after the marker is removed, so the braces never reach
                // EncodingString.
                comment.Content = EncodingString(comment.Content);
            }

            // Kind is null for text comments and QR codes, because only the three 1D barcode kinds
            // are mapped.
            return new CommentDto
            {
                Content = comment.Content,
                Align = comment.Align,
                Height = comment.Height,
                Size = comment.Size,
                Width = comment.Width,
                Type = ConvertType(comment),
                Kind = Convert(comment.BarcodeType),
                Dh = comment.Dh,
                Dw = comment.Dw,
                Transient = comment.Transient
            };
        }

        /// <summary>
        /// The wire type depends on both fields. A Barcode comment is QR only when its BarcodeType
        /// is Qr; any other value, including null, gives BARCODE. All other comment types give
        /// TEXT.
        /// </summary>
        public static CommentType ConvertType(CommentReqInfo comment)
        {
            if (comment.CommentType == CommentReqType.Barcode)
            {
                if (comment.BarcodeType == BarcodeCommentType.Qr)
                    return CommentType.QR;
                else return CommentType.BARCODE;
            }
            else return CommentType.TEXT;
        }

        /// <summary>
        /// Maps only Code128, Ean13 and Code39. Null, Qr and any other value fall through to null,
        /// so QR codes carry no 1D kind.
        /// </summary>
        public static BarCode1dType? Convert(BarcodeCommentType? barcodeType)
        {
            if (barcodeType != null)
            {
                switch (barcodeType)
                {
                    case BarcodeCommentType.Code128:
                        return BarCode1dType.CODE128;
                    case BarcodeCommentType.Ean13:
                        return BarCode1dType.EAN13;
                    case BarcodeCommentType.Code39:
                        return BarCode1dType.CODE39;
                }
            }
            return null;
        }

        /// <summary>
        /// The close-shift request carries the cashier, cut to 20 characters and encoded like the
        /// cheque headers, plus the before and after comments.
        /// </summary>
        public static CloseShiftDto Convert(CloseShiftReqInfo reqInfo)
        {
            return new CloseShiftDto()
            {
                Cashier = EncodingString((reqInfo.Cashier?.Length ?? 0) > 20 ? reqInfo.Cashier.Substring(0, 20) : reqInfo.Cashier),
                Comments = Convert(reqInfo.BeforeComments, reqInfo.AfterComments)
            };
        }

        /// <summary>
        /// A Z-report copy needs only the report number, which is passed through unchanged.
        /// </summary>
        public static ZReportCopyRequestDto Convert(ZReportCopyReqInfo shiftReqInfo)
        {
            return new ZReportCopyRequestDto()
            {
                Number = shiftReqInfo.Number,
            };
        }

        /// <summary>
        /// Builds the sale request. Cheque-level discount and markup are written with two decimals,
        /// and items and payments start as empty lists. Null Items or Payments on the input
        /// therefore give empty lists rather than null in the request.
        /// </summary>
        public static SaleRequestDto Convert(NewSaleReqInfo newSaleInfo)
        {
            SaleRequestDto newSaleDto = new SaleRequestDto
            {
                Sale = new NewSaleDto
                {
                    ChequeDiscountSum = newSaleInfo.ChequeDiscountSum.ToString("F2", CultureInfo.InvariantCulture),
                    ChequeMarkupSum = newSaleInfo.ChequeMarkupSum.ToString("F2", CultureInfo.InvariantCulture),
                    Header = new TokenChequeHeaderDto
                    {
                        Cashier = EncodingString((newSaleInfo.Cashier?.Length ?? 0) > 20 ? newSaleInfo.Cashier.Substring(0, 20) : newSaleInfo.Cashier),
                        Currency = newSaleInfo.Currency
                    },
                    Items = new List<ItemDto>(),
                    Payments = new List<PaymentDto>(),
                    TpTaxNumber = newSaleInfo.TpTaxMarkup,
                    Id = newSaleInfo.Unc
                },
                Comments = Convert(newSaleInfo.BeforeComments, newSaleInfo.AfterComments)
            };

            // Items and payments are appended in input order after the header and comments are
            // built. Each one goes through the ReceiptItemReqInfo and ReceiptPaymentReqInfo
            // overloads, which encode their text.
            if (newSaleInfo.Items != null)
            {
                foreach (var item in newSaleInfo.Items)
                {
                    newSaleDto.Sale.Items.Add(Convert(item));
                }
            }
            if (newSaleInfo.Payments != null)
            {
                foreach (var payment in newSaleInfo.Payments)
                {
                    newSaleDto.Sale.Payments.Add(Convert(payment));
                }
            }

            return newSaleDto;
        }

        /// <summary>
        /// Converts a request line item into the wire form. Code is a dictionary with a single
        /// CodeType key whose value is either a trimmed string or, for scan codes, a list of
        /// single-entry dictionaries. That list is the same shape the CalculatedItemDto overload
        /// reads back.
        /// </summary>
        public static ItemDto Convert(ReceiptItemReqInfo itemInfo)
        {
            Dictionary<CodeType, object> code = new Dictionary<CodeType, object>();

            // Code types not listed here leave the dictionary empty.
            switch (itemInfo.CodeType)
            {
                case CodeType.eanUpc8:
                case CodeType.eanUpc13:
                case CodeType.custom:
                case CodeType.code:
                    code.Add(itemInfo.CodeType, itemInfo.Code?.Trim());
                    break;
                // For scan codes, ScanCode must not be null, since the loop iterates over it
                // directly. Each pair is wrapped in its own one-entry dictionary with a trimmed
                // value, so two scan types produce a list of two dictionaries.
                case CodeType.scan:
                    List<object> scanCode = new List<object>();
                    foreach (var scanType in itemInfo.ScanCode)
                    {
                        scanCode.Add(new Dictionary<ScanCodeType, string>() { { scanType.Key, scanType.Value?.Trim() } });
                    }
                    code.Add(itemInfo.CodeType, scanCode);
                    break;
            }

            // Price, discount and markup are written with two decimals and quantity with three, so
            // 1.5m gives "1.500". A null discount or markup stays null. Section is sent only when
            // SectionId has a value, and its name is encoded like the item name.
            ItemDto itemDto = new ItemDto
            {
                Id = itemInfo.Id,
                Name = EncodingString(itemInfo.Name),
                Discount = itemInfo.Discount?.ToString("F2", CultureInfo.InvariantCulture),
                Markup = itemInfo.Markup?.ToString("F2", CultureInfo.InvariantCulture),
                Price = itemInfo.Price.ToString("F2", CultureInfo.InvariantCulture),
                Quantity = itemInfo.Quantity.ToString("F3", CultureInfo.InvariantCulture),
                TaxRate = itemInfo.TaxRate,
                Section = itemInfo.SectionId == null ? null : new ItemSectionDto
                {
                    Code = itemInfo.SectionId.Value,
                    Name = EncodingString(itemInfo.SectionName)
                },
                Code = code,
            };

            return itemDto;
        }

        /// <summary>
        /// The payment name is encoded for the register, while Ref passes through unchanged. The
        /// value is written with two decimals, so 7m becomes "7.00".
        /// </summary>
        public static PaymentDto Convert(ReceiptPaymentReqInfo paymentInfo)
        {
            return new PaymentDto
            {
                Name = EncodingString(paymentInfo.Name),
                PaymentType = paymentInfo.PaymentType,
                Ref = paymentInfo.Ref,
                Value = paymentInfo.Value.ToString("F2", CultureInfo.InvariantCulture),
            };
        }

        /// <summary>
        /// A rollback request carries only the cheque header, the Unc passed as Id, and the
        /// comments; the cashier is cut to 20 characters like the others.
        /// </summary>
        public static NewRollbackRequestDto Convert(NewRollbackReqInfo newRollbackInfo)
        {
            return new NewRollbackRequestDto()
            {
                Rollback = new NewRollbackDto()
                {
                    Header = new TokenChequeHeaderDto
                    {
                        Cashier = EncodingString((newRollbackInfo.Cashier?.Length ?? 0) > 20 ? newRollbackInfo.Cashier.Substring(0, 20) : newRollbackInfo.Cashier),
                        Currency = newRollbackInfo.Currency
                    },
                    Id = newRollbackInfo.Unc
                },
                Comments = Convert(newRollbackInfo.BeforeComments, newRollbackInfo.AfterComments),
            };
        }

        /// <summary>
        /// Payments and items are converted before the request is built, and a null list gives an
        /// empty one. They then go into the money-back DTO alongside the truncated cashier header.
        /// </summary>
        public static NewMoneyBackRequestDto Convert(NewMoneyBackReqInfo newMoneyBackInfo)
        {
            List<PaymentDto> paymentDtos = new List<PaymentDto>();
            if (newMoneyBackInfo.Payments != null)
            {
                foreach (var payment in newMoneyBackInfo.Payments)
                {
                    paymentDtos.Add(Convert(payment));
                }
            }
            List<ItemDto> itemDtos = new List<ItemDto>();
            if (newMoneyBackInfo.Items != null)
            {
                foreach (var item in newMoneyBackInfo.Items)
                {
                    itemDtos.Add(Convert(item));
                }
            }
            return new NewMoneyBackRequestDto()
            {
                MoneyBack = new NewMoneyBackDto()
                {
                    Header = new TokenChequeHeaderDto
                    {
                        Cashier = EncodingString((newMoneyBackInfo.Cashier?.Length ?? 0) > 20 ? newMoneyBackInfo.Cashier.Substring(0, 20) : newMoneyBackInfo.Cashier),
                        Currency = newMoneyBackInfo.Currency
                    },
                    Items = itemDtos,
                    Payments = paymentDtos,
                    Id = newMoneyBackInfo.Unc
                },
                Comments = Convert(newMoneyBackInfo.BeforeComments, newMoneyBackInfo.AfterComments),
            };
        }

        /// <summary>
        /// An X-report print request carries nothing but the before and after comments.
        /// </summary>
        public static PrintXReportRequestDto Convert(XReportReqInfo xReportInfo)
        {
            return new PrintXReportRequestDto()
            {
                Comments = Convert(xReportInfo.BeforeComments, xReportInfo.AfterComments)
            };
        }

        #endregion

        /// <summary>
        /// Кодирует строку в соответствующей кодировке
        /// </summary>
        public static string EncodingString(string str)
        {
            // Null passes through as null so that optional fields stay absent.
            if (str == null) return null;

            // Encoding the string to CurrentEncoding's bytes and decoding it back swaps characters
            // the encoding cannot represent for its fallback replacement. The result then contains
            // only text that the register's code page can hold.
            var newStr = CurrentEncoding.GetString(CurrentEncoding.GetBytes(str));

            StringBuilder strbr = new StringBuilder(newStr.Length);

            // Control characters such as newlines and tabs are dropped after the round trip, so
            // "A\nB" becomes "AB".
            foreach (char c in newStr)
            {
                if (!char.IsControl(c)) strbr.Append(c);
            }

            return strbr.ToString();
        }
    }
}
