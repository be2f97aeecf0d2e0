/*
 * Translates between the device's wire DTOs and the library's model objects in both directions.
 * Responses such as receipt headers, payments, items, five kinds of receipt and shift reports
 * become model objects by parsing their decimal strings with the invariant culture. Requests for
 * sales, orders, deposits and withdrawals, rollbacks, money-backs, cancels, shift closing, report
 * copies and bill printing are built from model objects by formatting decimals with "F2" or "F3"
 * and passing text through EncodingString. Request builders reuse the comment-block overloads, so
 * a missing comment group becomes a null block. The static CurrentEncoding is the only shared
 * state, and text conversion depends on it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

using DorneLix.Enum;
using DorneLix.Dto;
using DorneLix.Model;

namespace DorneLix.Service
{
    /// <summary>
    /// All members are static, so every caller shares the single CurrentEncoding value below, and
    /// overload resolution on the argument's static type picks which Convert runs.
    /// </summary>
    public static class Converter
    {
        /// <summary>
        /// Encoding that EncodingString round-trips text through; it must be assigned before any
        /// request conversion that carries a non-null name, cashier or comment string, because
        /// EncodingString calls its methods directly.
        /// </summary>
        public static Encoding CurrentEncoding { get; set; }

        #region Receipt
        /// <summary>
        /// Copies header fields one to one with no parsing or encoding; headerDto must be non-null,
        /// since its members are read directly.
        /// </summary>
        public static ReceiptHeaderInfo Convert(ChequeHeaderDto headerDto)
        {
            return new ReceiptHeaderInfo
            {
                Uid = headerDto.Uid,
                Cashier = headerDto.Cashier,
                CompanyName = headerDto.CompanyName,
                DeviceId = headerDto.DeviceId,
                Currency = headerDto.Currency,
                DateTime = headerDto.DateTime,
                Number = headerDto.Number,
                ReceiptType = headerDto.ReceiptType,
                SerialNumber = headerDto.SerialNumber,
                ShiftNumber = headerDto.ShiftNumber,
                TradePointName = headerDto.TradePointName,
                Unp = headerDto.Unp
            };
        }

        /// <summary>
        /// Value is parsed with the invariant culture, so the wire string must use a dot as decimal
        /// separator, for example "12.50" gives 12.50m; a null Value throws ArgumentNullException
        /// and non-numeric text throws FormatException.
        /// </summary>
        public static ReceiptPaymentInfo Convert(PaymentDto paymentDto)
        {
            return new ReceiptPaymentInfo
            {
                Name = paymentDto.Name,
                PaymentType = paymentDto.PaymentType,
                Value = decimal.Parse(paymentDto.Value, CultureInfo.InvariantCulture),
                Ref = paymentDto.Ref
            };
        }

        /// <summary>
        /// Flattens the item and its calculated values into one model object; Item, Item.Code and
        /// Values must all be present, and every amount except Discount must be a numeric string,
        /// while an empty or null Discount becomes null rather than zero.
        /// </summary>
        public static ReceiptItemInfo Convert(CalculatedItemDto itemDto)
        {
            return new ReceiptItemInfo
            {
                Id = itemDto.Item.Id,
                Name = itemDto.Item.Name,
                Price = decimal.Parse(itemDto.Item.Price, CultureInfo.InvariantCulture),
                Quantity = decimal.Parse(itemDto.Item.Quantity, CultureInfo.InvariantCulture),
                Discount = string.IsNullOrEmpty(itemDto.Item.Discount) ? (decimal?)null : decimal.Parse(itemDto.Item.Discount, CultureInfo.InvariantCulture),
                CodeType = itemDto.Item.Code.Type,
                Barcode = itemDto.Item.Code.Value,
                Comment = itemDto.Item.Comment,
                TaxRate = itemDto.Item.TaxRate,
                CalcSum = decimal.Parse(itemDto.Values.Sum, CultureInfo.InvariantCulture),
                CalcDiscountSum = decimal.Parse(itemDto.Values.DiscountSum, CultureInfo.InvariantCulture),
                CalcRawSum = decimal.Parse(itemDto.Values.RawSum, CultureInfo.InvariantCulture),
                CalcTaxSum = decimal.Parse(itemDto.Values.TaxSum, CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// Builds the model receipt matching receiptType; the caller must choose TRecDto and TRec
        /// to agree with that type, because the DTO is cast with as, so a mismatched DTO is null
        /// and its first member access throws, and the result is cast with as, so a mismatched TRec
        /// yields null.
        /// </summary>
        public static TRec Convert<TRec, TRecDto>(ReceiptType receiptType, TRecDto receiptDto)
            where TRec : BaseReceiptInfo
        {
            // Each case casts the untyped DTO to its concrete class, parses its sums invariantly
            // and converts the nested header with the ChequeHeaderDto overload.
            switch (receiptType)
            {
                // Withdraw and deposit receipts carry a single Sum instead of totals, so only that
                // one field is parsed.
                case ReceiptType.withdraw:
                    var withdraw = receiptDto as WithdrawDto;
                    return new ReceiptWithdrawInfo
                    {
                        Extra = withdraw.Extra,
                        Sum = decimal.Parse(withdraw.Sum, CultureInfo.InvariantCulture),
                        Header = Convert(withdraw.Header),
                        Link = withdraw.Link
                    } as TRec;

                case ReceiptType.deposit:
                    var deposit = receiptDto as DepositDto;
                    return new ReceiptDepositInfo
                    {
                        Extra = deposit.Extra,
                        Sum = decimal.Parse(deposit.Sum, CultureInfo.InvariantCulture),
                        Header = Convert(deposit.Header),
                        Link = deposit.Link
                    } as TRec;

                // A rollback refers back to the receipt it reverses through TargetNum and carries
                // its own totals split into cash, cashless and other amounts.
                case ReceiptType.rollback:
                    var rollback = receiptDto as RollbackDto;
                    return new ReceiptRollbackInfo
                    {
                        Extra = rollback.Extra,
                        Header = Convert(rollback.Header),
                        Link = rollback.Link,
                        TargetNum = rollback.TargetNum,
                        Sum = decimal.Parse(rollback.Totals.Sum, CultureInfo.InvariantCulture),
                        CashSum = decimal.Parse(rollback.Totals.CashSum, CultureInfo.InvariantCulture),
                        CashlessSum = decimal.Parse(rollback.Totals.CashlessSum, CultureInfo.InvariantCulture),
                        Other = decimal.Parse(rollback.Totals.Other, CultureInfo.InvariantCulture),
                    } as TRec;

                // A money-back receipt holds exactly one item on the wire, wrapped here into a
                // one-element Items list so that it matches the list shape used by sale receipts.
                case ReceiptType.money_back:
                    var money_back = receiptDto as MoneyBackDto;
                    List<ReceiptItemInfo> items = new List<ReceiptItemInfo>();
                    List<ReceiptPaymentInfo> payments = new List<ReceiptPaymentInfo>();
                    // Payments must be non-null; each payment is converted in wire order, so the
                    // model list keeps that order.
                    foreach (var p in money_back.Payments)
                    {
                        payments.Add(Convert(p));
                    }
                    items.Add(Convert(money_back.Item));
                    return new ReceiptMoneyBackInfo
                    {
                        Extra = money_back.Extra,
                        Header = Convert(money_back.Header),
                        Link = money_back.Link,
                        Items = items,
                        Payments = payments,
                        Sum = decimal.Parse(money_back.Totals.Sum, CultureInfo.InvariantCulture),
                        CashSum = decimal.Parse(money_back.Totals.CashSum, CultureInfo.InvariantCulture),
                        CashlessSum = decimal.Parse(money_back.Totals.CashlessSum, CultureInfo.InvariantCulture)
                    } as TRec;

                case ReceiptType.sale:
                    var sale = receiptDto as SaleDto;
                    List<ReceiptItemInfo> items1 = new List<ReceiptItemInfo>();
                    List<ReceiptPaymentInfo> payments1 = new List<ReceiptPaymentInfo>();
                    // Tax subtotals are keyed by rate type, and several wire entries with the same
                    // rate are summed into one entry, not rejected.
                    Dictionary<TaxRateType, decimal> taxes = new Dictionary<TaxRateType, decimal>();
                    foreach (var p in sale.Payments)
                    {
                        payments1.Add(Convert(p));
                    }
                    foreach (var i in sale.Items)
                    {
                        items1.Add(Convert(i));
                    }
                    foreach (var t in sale.SubTotals.Taxes)
                    {
                        // Dictionary.Add would throw on a repeated key, so a repeated rate is
                        // added to the stored amount instead; for example entries "1.20" and
                        // "0.80" for one rate give 2.00.
                        if (taxes.ContainsKey(t.TaxRateType))
                        {
                            taxes[t.TaxRateType] += decimal.Parse(t.Sum, CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            taxes.Add(t.TaxRateType, decimal.Parse(t.Sum, CultureInfo.InvariantCulture));
                        }
                    }
                    return new ReceiptSaleInfo
                    {
                        Extra = sale.Extra,
                        Header = Convert(sale.Header),
                        Items = items1,
                        Payments = payments1,
                        Change = sale.Change,
                        RolledBackBy = sale.RolledBackBy,
                        Link = sale.Link,
                        SubTotalSum = decimal.Parse(sale.SubTotals.Sum, CultureInfo.InvariantCulture),
                        SubTotalChequeDiscount = decimal.Parse(sale.SubTotals.ChequeDiscount, CultureInfo.InvariantCulture),
                        Taxes = taxes,
                        TotalSum = decimal.Parse(sale.Totals.Sum, CultureInfo.InvariantCulture),
                        TotalDiscountSum = decimal.Parse(sale.Totals.Discount, CultureInfo.InvariantCulture)
                    } as TRec;
            }
            // Reached only when receiptType matches none of the five cases above; since TRec is a
            // reference type, default(TRec) is null.
            return default(TRec);
        }

        /// <summary>
        /// Unlike the receipt converters, a null report is accepted and gives null, so callers can
        /// pass an absent report straight through.
        /// </summary>
        public static ReportInfo Convert(ReportDto reportDto)
        {
            if (reportDto == null)
            {
                return null;
            }
            ReportInfo report = new ReportInfo
            {
                Uid = reportDto.Uid,
                Cashier = reportDto.Cashier,
                CloseDate = reportDto.CloseDate,
                CompanyName = reportDto.CompanyName,
                DeviceId = reportDto.DeviceId,
                FirstSaleNumber = reportDto.FirstSaleNumber,
                LastSaleNumber = reportDto.LastSaleNumber,
                Number = reportDto.Number,
                OpenDate = reportDto.OpenDate,
                SalesCount = reportDto.SalesCount,
                Unp = reportDto.Unp,
                CurrencyItems = new List<ReportCurrencyItemInfo>()
            };
            // Each counters entry becomes one per-currency item; Counters must be non-null, and
            // all mandatory sums must be numeric strings.
            foreach (var countersDto in reportDto.Counters)
            {
                // Fields read through ExtendedCounters?. are optional: when ExtendedCounters is
                // missing, or the field is null or empty, the result is null rather than zero.
                var currencyItem = new ReportCurrencyItemInfo
                {
                    CancelsCount = countersDto.CancelsCount,
                    CancelsSum = decimal.Parse(countersDto.CancelsSum, CultureInfo.InvariantCulture),
                    WithdrawsCount = countersDto.WithdrawsCount,
                    WithdrawsSum = decimal.Parse(countersDto.WithdrawsSum, CultureInfo.InvariantCulture),
                    CorrectionsCount = countersDto.CorrectionsCount,
                    CorrectionsSum = decimal.Parse(countersDto.CorrectionsSum, CultureInfo.InvariantCulture),
                    Currency = countersDto.Currency,
                    DepositsCount = countersDto.DepositsCount,
                    DepositsSum = decimal.Parse(countersDto.DepositsSum, CultureInfo.InvariantCulture),
                    DiscountsSum = string.IsNullOrEmpty(countersDto.ExtendedCounters?.DiscountsSum) ? (decimal?)null : decimal.Parse(countersDto.ExtendedCounters.DiscountsSum, CultureInfo.InvariantCulture),
                    RollbacksCount = countersDto.RollbacksCount,
                    RollbacksSum = decimal.Parse(countersDto.RollbacksSum, CultureInfo.InvariantCulture),
                    SalesCount = countersDto.SalesCount,
                    SalesSum = decimal.Parse(countersDto.SalesSum, CultureInfo.InvariantCulture),
                    MoneyBacksCount = countersDto.MoneyBacksCount,
                    MoneyBacksSum = decimal.Parse(countersDto.MoneyBacksSum, CultureInfo.InvariantCulture),
                    Income = decimal.Parse(countersDto.Income, CultureInfo.InvariantCulture),
                    ChequesWithDiscounts = countersDto.ExtendedCounters?.ChequesWithDiscounts,
                    MoneyBacksCashSum = string.IsNullOrEmpty(countersDto.ExtendedCounters?.MoneyBacksCashSum) ? (decimal?)null : decimal.Parse(countersDto.ExtendedCounters.MoneyBacksCashSum, CultureInfo.InvariantCulture),
                    MoneyBacksCashlessSum = string.IsNullOrEmpty(countersDto.ExtendedCounters?.MoneyBacksCashlessSum) ? (decimal?)null : decimal.Parse(countersDto.ExtendedCounters.MoneyBacksCashlessSum, CultureInfo.InvariantCulture),
                    SalesCashlessSum = decimal.Parse(countersDto.SalesCashlessSum, CultureInfo.InvariantCulture),
                    SalesCashSum = decimal.Parse(countersDto.SalesCashSum, CultureInfo.InvariantCulture),
                    SalesOtherSum = string.IsNullOrEmpty(countersDto.ExtendedCounters?.SalesOtherSum) ? (decimal?)null : decimal.Parse(countersDto.ExtendedCounters.SalesOtherSum, CultureInfo.InvariantCulture),
                    RollbacksCashSum = string.IsNullOrEmpty(countersDto.ExtendedCounters?.RollbacksCashSum) ? (decimal?)null : decimal.Parse(countersDto.ExtendedCounters.RollbacksCashSum, CultureInfo.InvariantCulture),
                    RollbacksCashlessSum = string.IsNullOrEmpty(countersDto.ExtendedCounters?.RollbacksCashlessSum) ? (decimal?)null : decimal.Parse(countersDto.ExtendedCounters.RollbacksCashlessSum, CultureInfo.InvariantCulture),
                    RollbacksOtherSum = string.IsNullOrEmpty(countersDto.ExtendedCounters?.RollbacksOtherSum) ? (decimal?)null : decimal.Parse(countersDto.ExtendedCounters.RollbacksOtherSum, CultureInfo.InvariantCulture),
                    TaxesSums = new Dictionary<TaxRateType, decimal>()
                };
                // TaxesSums stays an empty dictionary when the report has no extended counters, so
                // consumers never get a null map.
                if (countersDto.ExtendedCounters != null)
                {
                    foreach (var taxRatesSum in countersDto.ExtendedCounters.TaxRatesSums)
                    {
                        // Same merge as the sale taxes: amounts for a repeated rate type are
                        // summed, for example "3.00" and "2.00" for one rate give 5.00.
                        if (currencyItem.TaxesSums.ContainsKey(taxRatesSum.TaxRateType))
                        {
                            currencyItem.TaxesSums[taxRatesSum.TaxRateType] += decimal.Parse(taxRatesSum.Sum, CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            currencyItem.TaxesSums.Add(taxRatesSum.TaxRateType, decimal.Parse(taxRatesSum.Sum, CultureInfo.InvariantCulture));
                        }
                    }
                }

                report.CurrencyItems.Add(currencyItem);
            }
            return report;
        }
        #endregion

        #region Request
        /// <summary>
        /// The cashier is cut to its first 16 characters before encoding, so "ABCDEFGHIJKLMNOPQRST"
        /// (20 characters) becomes "ABCDEFGHIJKLMNOP"; a null cashier skips the cut because the
        /// lifted comparison null &gt; 16 is false, and EncodingString then returns null.
        /// </summary>
        public static CloseShiftRequestDto Convert(CloseShiftReqInfo shiftReqInfo)
        {
            return new CloseShiftRequestDto
            {
                CloseShiftData = new CloseShiftDataDto { Cashier = EncodingString(shiftReqInfo.Cashier?.Length > 16 ? shiftReqInfo.Cashier.Substring(0, 16) : shiftReqInfo.Cashier) },
                ReportComments = Convert(shiftReqInfo.ReportComments)
            };
        }

        /// <summary>
        /// Only the report number and comments are sent; no text in this request goes through
        /// EncodingString apart from the comment blocks.
        /// </summary>
        public static ZReportCopyRequestDto Convert(ZReportCopyReqInfo shiftReqInfo)
        {
            return new ZReportCopyRequestDto
            {
                Number = shiftReqInfo.Number,
                ReportComments = Convert(shiftReqInfo.ReportComments)
            };
        }

        /// <summary>
        /// Gives null for null input; otherwise the header comments are built only when present,
        /// and counters comments are routed to one DTO property per currency.
        /// </summary>
        public static ReportCommentsDto Convert(ReportCommentsInfo commentsInfo)
        {
            if (commentsInfo == null)
            {
                return null;
            }
            ReportCommentsDto comments = new ReportCommentsDto();
            if (commentsInfo.Header != null)
            {
                comments.Header = new HeaderCommentsDto
                {
                    Top = Convert(commentsInfo.Header.Top),
                    Doc = Convert(commentsInfo.Header.Doc),
                    Info = Convert(commentsInfo.Header.Info)
                };
            }
            if (commentsInfo.CountersComments != null)
            {
                // Each dictionary entry builds a full counters block; a null Value makes all seven
                // blocks null, because the null-conditional reads hand null to the
                // BlockCommentsInfo overload, which returns null for it.
                foreach (var counters in commentsInfo.CountersComments)
                {
                    CountersCommentsDto cd = new CountersCommentsDto
                    {
                        Sales = Convert(counters.Value?.Sales),
                        MoneyBacks = Convert(counters.Value?.MoneyBacks),
                        Rollbacks = Convert(counters.Value?.Rollbacks),
                        Cancels = Convert(counters.Value?.Cancels),
                        Corrections = Convert(counters.Value?.Corrections),
                        Deposits = Convert(counters.Value?.Deposits),
                        Withdraws = Convert(counters.Value?.Withdraws)
                    };
                    // Only the four listed currencies have a target property; a key outside them
                    // builds cd and then drops it, and a currency absent from the dictionary
                    // leaves its property null.
                    switch (counters.Key)
                    {
                        case CurrencyType.BYN:
                            comments.BynComments = cd;
                            break;
                        case CurrencyType.USD:
                            comments.UsdComments = cd;
                            break;
                        case CurrencyType.EUR:
                            comments.EurComments = cd;
                            break;
                        case CurrencyType.RUB:
                            comments.RubComments = cd;
                            break;
                    }
                }
            }
            return comments;
        }

        /// <summary>
        /// Converts one before-and-after comment pair, encoding each line; null input gives null,
        /// so callers can pass optional blocks without checking them first.
        /// </summary>
        public static BlockCommentsDto Convert(BlockCommentsInfo commentsInfo)
        {
            if (commentsInfo == null)
            {
                return null;
            }
            return new BlockCommentsDto
            {
                After = EncodingStrings(commentsInfo?.After),
                Before = EncodingStrings(commentsInfo?.Before)
            };
        }

        /// <summary>
        /// Builds a deposit or withdrawal request; the header comments object is always created,
        /// even when HeaderComments is null, in which case its three blocks are null.
        /// </summary>
        public static NewSumChequeRequestDto Convert(NewDWSumReqInfo sumReqInfo)
        {
            return new NewSumChequeRequestDto
            {
                Comments = new DWCommentsDto
                {
                    Header = new HeaderCommentsDto
                    {
                        Top = Convert(sumReqInfo.HeaderComments?.Top),
                        Doc = Convert(sumReqInfo.HeaderComments?.Doc),
                        Info = Convert(sumReqInfo.HeaderComments?.Info)
                    },
                    Sum = Convert(sumReqInfo.SumComments)
                },
                SumChequeData = new SumChequeDataDto
                {
                    Extra = sumReqInfo.Extra,
                    Sum = sumReqInfo.Sum.ToString("F2", CultureInfo.InvariantCulture),
                    TokenChequeHeader = new TokenChequeHeaderDto { Cashier = EncodingString(sumReqInfo.Cashier?.Length > 16 ? sumReqInfo.Cashier.Substring(0, 16) : sumReqInfo.Cashier), Currency = sumReqInfo.Currency }
                },
            };
        }

        /// <summary>
        /// Конвертация новой информации о продаже в дто для запроса
        /// </summary>
        /// <param name="newSaleInfo">Информация о продаже</param>
        /// <returns>Дто для запроса</returns>
        public static SaleRequestDto Convert(NewSaleReqInfo newSaleInfo)
        {
            // Создаем продажу
            SaleRequestDto sale = new SaleRequestDto
            {
                Comments = new SaleCommentsDto
                {
                    Header = new HeaderCommentsDto { Top = Convert(newSaleInfo.HeaderComments?.Top), Doc = Convert(newSaleInfo.HeaderComments?.Doc), Info = Convert(newSaleInfo.HeaderComments?.Info) },
                    Items = new ItemsBlockCommentsDto
                    {
                        Header = Convert(newSaleInfo.ItemsComments?.HeaderComments),
                        Items = Convert(newSaleInfo.ItemsComments?.ItemsComments)
                    },
                    SubTotals = Convert(newSaleInfo.SubTotalsComments),
                    Totals = Convert(newSaleInfo.TotalsComments),
                    Payments = new PaymentsCommentsDto
                    {
                        Payments = Convert(newSaleInfo.PaymentsComments?.Payments),
                        Change = Convert(newSaleInfo.PaymentsComments?.Change)
                    }
                },
                Sale = new NewSaleDto
                {
                    ChequeDiscountSum = newSaleInfo.ChequeDiscountSum.ToString("F2", CultureInfo.InvariantCulture),
                    Extra = newSaleInfo.Extra,
                    Header = new TokenChequeHeaderDto { Cashier = EncodingString(newSaleInfo.Cashier?.Length > 16 ? newSaleInfo.Cashier.Substring(0, 16) : newSaleInfo.Cashier), Currency = newSaleInfo.Currency.GetValueOrDefault() },
                    Items = new List<ItemDto>(),
                    Payments = new List<PaymentDto>()
                },
                IsGetLink = true
            };
            // Заполняем комментарии
            if (newSaleInfo.PrintType != PrintType.Print)
            {
                // Only Text and TextBold headers are kept, as their raw Value; any other item type
                // is skipped. The collected lines are inserted at index 0 of Top.Before as one
                // group, keeping their order, so for an existing ["A"] and headers Text "H1",
                // TextBold "H2" the result is ["H1", "H2", "A"].
                if (newSaleInfo.HeaderComments?.Headers != null)
                {
                    List<string> convertedHeaderStrings = new List<string>();
                    foreach (var header in newSaleInfo.HeaderComments.Headers)
                    {
                        if (header.ItemType == ItemFooterCommentType.Text || header.ItemType == ItemFooterCommentType.TextBold)
                        {
                            convertedHeaderStrings.Add(header.Value);
                        }
                    }
                    // Top and its Before list are created on demand, because the BlockCommentsInfo
                    // overload returns null when no top comments were given; they are created even
                    // if no header qualifies, which leaves an empty block.
                    if (sale.Comments.Header.Top == null)
                    {
                        sale.Comments.Header.Top = new BlockCommentsDto();
                    }
                    if (sale.Comments.Header.Top.Before == null)
                    {
                        sale.Comments.Header.Top.Before = new List<string>();
                    }
                    if (convertedHeaderStrings.Count > 0)
                    {
                        sale.Comments.Header.Top.Before.InsertRange(0, convertedHeaderStrings);
                    }
                }
                
                // Footer comments use the same Text and TextBold filter but are appended after any
                // existing subtotal "before" lines rather than put in front of them.
                if (newSaleInfo.FooterComments?.Comments != null)
                {
                    List<string> convertedFooterStrings = new List<string>();
                    foreach (var footer in newSaleInfo.FooterComments.Comments)
                    {
                        if (footer.ItemType == ItemFooterCommentType.Text || footer.ItemType == ItemFooterCommentType.TextBold)
                        {
                            convertedFooterStrings.Add(footer.Value);
                        }
                    }
                    if (sale.Comments.SubTotals == null)
                    {
                        sale.Comments.SubTotals = new BlockCommentsDto();
                    }
                    if (sale.Comments.SubTotals.Before == null)
                    {
                        sale.Comments.SubTotals.Before = new List<string>();
                    }
                    if (convertedFooterStrings.Count > 0)
                    {
                        sale.Comments.SubTotals.Before.AddRange(convertedFooterStrings);
                    }
                }
            }

            // Заполняем товары
            if (newSaleInfo.Items != null)
            {
                // Each item goes through the ReceiptItemInfo overload, which formats amounts and
                // encodes names and comments; input order is preserved.
                foreach (ReceiptItemInfo item in newSaleInfo.Items)
                {
                    sale.Sale.Items.Add(Convert(item));
                }
            }

            // Заполняем оплаты
            if (newSaleInfo.Payments != null)
            {
                foreach (ReceiptPaymentInfo payment in newSaleInfo.Payments)
                {
                    sale.Sale.Payments.Add(Convert(payment));
                }
            }
            return sale;
        }

        /// <summary>
        /// Price uses two decimals and Quantity three, so 2m becomes "2.000" and 0.5m becomes
        /// "0.500"; a null Discount stays null instead of becoming "0.00". Name and each comment
        /// line are encoded, while Id and Barcode are sent unchanged.
        /// </summary>
        public static ItemDto Convert(ReceiptItemInfo itemInfo)
        {
            return new ItemDto
            {
                Id = itemInfo.Id,
                Comment = EncodingStrings(itemInfo.Comment),
                Name = EncodingString(itemInfo.Name),
                Code = new ItemCodeDto
                {
                    Type = itemInfo.CodeType,
                    Value = itemInfo.Barcode
                },
                Discount = itemInfo.Discount?.ToString("F2", CultureInfo.InvariantCulture),
                Price = itemInfo.Price.ToString("F2", CultureInfo.InvariantCulture),
                Quantity = itemInfo.Quantity.ToString("F3", CultureInfo.InvariantCulture),
                TaxRate = itemInfo.TaxRate
            };
        }

        /// <summary>
        /// Only the payment name is encoded; Ref is sent unchanged, and Value is formatted with two
        /// decimals, so 10m gives "10.00".
        /// </summary>
        public static PaymentDto Convert(ReceiptPaymentInfo paymentInfo)
        {
            return new PaymentDto
            {
                Name = EncodingString(paymentInfo.Name),
                PaymentType = paymentInfo.PaymentType,
                Ref = paymentInfo.Ref,
                Value = paymentInfo.Value.ToString("F2", CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// Sends counts and sums only, with no text fields, so this conversion does not touch
        /// CurrentEncoding; an unset currency becomes the enum's zero value.
        /// </summary>
        public static CancelRequestDto Convert(NewCancelReqInfo cancelInfo)
        {
            return new CancelRequestDto
            {
                CorrectionsCount = cancelInfo.CorrectionsCount,
                CorrectionsSum = cancelInfo.CorrectionsSum.ToString("F2", CultureInfo.InvariantCulture),
                Currency = cancelInfo.Currency.GetValueOrDefault(),
                Sum = cancelInfo.Sum.ToString("F2", CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// Builds a rollback request addressed by TargetNum, with a truncated and encoded cashier
        /// and with each comment group mapped through the BlockCommentsInfo overload, so an absent
        /// group stays null.
        /// </summary>
        public static NewRollbackRequestDto Convert(NewRollbackReqInfo newRollbackInfo)
        {
            return new NewRollbackRequestDto
            {
                Rollback = new NewRollbackDto
                {
                    Extra = newRollbackInfo.Extra,
                    TokenChequeHeader = new TokenChequeHeaderDto { Cashier = EncodingString(newRollbackInfo.Cashier?.Length > 16 ? newRollbackInfo.Cashier.Substring(0, 16) : newRollbackInfo.Cashier), Currency = newRollbackInfo.Currency.GetValueOrDefault() },
                    TargetNum = newRollbackInfo.TargetNum
                },
                Comments = new RollbackCommentsDto
                {
                    Header = new HeaderCommentsDto
                    {
                        Top = Convert(newRollbackInfo.HeaderComments?.Top),
                        Doc = Convert(newRollbackInfo.HeaderComments?.Doc),
                        Info = Convert(newRollbackInfo.HeaderComments?.Info)
                    },
                    Body = Convert(newRollbackInfo.BodyComments),
                    BodyHeader = Convert(newRollbackInfo.BodyHeaderComments),
                    Number = Convert(newRollbackInfo.NumberComments),
                    Sum = Convert(newRollbackInfo.SumComments),
                    Totals = Convert(newRollbackInfo.TotalsComments),
                    Cash = Convert(newRollbackInfo.CashPayComments),
                    Cashless = Convert(newRollbackInfo.CashlessPayComments),
                    Other = Convert(newRollbackInfo.OtherPayComments)
                }
            };
        }

        public static NewMoneyBackRequestDto Convert(NewMoneyBackReqInfo newMoneyBackInfo)
        {
            // A null payments list is sent as an empty list rather than null.
            List<PaymentDto> payments = new List<PaymentDto>();
            if (newMoneyBackInfo.Payments != null)
            {
                foreach (ReceiptPaymentInfo payment in newMoneyBackInfo.Payments)
                {
                    payments.Add(Convert(payment));
                }
            }
            ItemDto item = null;
            // Only the first item is sent, because the wire money-back holds a single item; any
            // further items are ignored, and with no items Item stays null.
            if (newMoneyBackInfo.Items != null && newMoneyBackInfo.Items.Count > 0)
            {
                item = Convert(newMoneyBackInfo.Items[0]);
            }
            return new NewMoneyBackRequestDto
            {
                MoneyBack = new NewMoneyBackDto
                {
                    Extra = newMoneyBackInfo.Extra,
                    Header = new TokenChequeHeaderDto { Cashier = EncodingString(newMoneyBackInfo.Cashier?.Length > 16 ? newMoneyBackInfo.Cashier.Substring(0, 16) : newMoneyBackInfo.Cashier), Currency = newMoneyBackInfo.Currency.GetValueOrDefault() },
                    Item = item,
                    Payments = payments
                },
                Comments = new MoneyBackCommentsDto
                {
                    Header = new HeaderCommentsDto
                    {
                        Top = Convert(newMoneyBackInfo.HeaderComments?.Top),
                        Doc = Convert(newMoneyBackInfo.HeaderComments?.Doc),
                        Info = Convert(newMoneyBackInfo.HeaderComments?.Info)
                    },
                    Totals = Convert(newMoneyBackInfo.TotalsComments),
                    Cash = Convert(newMoneyBackInfo.CashComments),
                    Cashless = Convert(newMoneyBackInfo.CashlessComments),
                    Items = new ItemsBlockCommentsDto { Header = Convert(newMoneyBackInfo.ItemsComments?.HeaderComments), Items = Convert(newMoneyBackInfo.ItemsComments?.ItemsComments) },
                    Payments = Convert(newMoneyBackInfo.PaymentsComments)
                }
            };
        }

        /// <summary>
        /// Reverses the ReceiptItemInfo-to-ItemDto conversion: amounts are parsed invariantly, so
        /// "12.50" gives 12.50m, and text is taken as received without encoding. The calculated
        /// sums are not set, because an ItemDto carries none; Code must be non-null.
        /// </summary>
        public static ReceiptItemInfo Convert(ItemDto itemDto)
        {
            return new ReceiptItemInfo
            {
                Id = itemDto.Id,
                Name = itemDto.Name,
                Price = decimal.Parse(itemDto.Price, CultureInfo.InvariantCulture),
                Quantity = decimal.Parse(itemDto.Quantity, CultureInfo.InvariantCulture),
                Discount = string.IsNullOrEmpty(itemDto.Discount) ? (decimal?)null : decimal.Parse(itemDto.Discount, CultureInfo.InvariantCulture),
                CodeType = itemDto.Code.Type,
                Barcode = itemDto.Code.Value,
                Comment = itemDto.Comment,
                TaxRate = itemDto.TaxRate
            };
        }

        /// <summary>
        /// A null item list becomes an empty one; ChequeDiscount is formatted with two decimals,
        /// and the currency is passed as given without a default.
        /// </summary>
        public static OrderRequestDto Convert(NewOrderReqInfo newOrderReqInfo)
        {
            List<ItemDto> items = new List<ItemDto>();
            if (newOrderReqInfo.Items != null)
            {
                foreach (var item in newOrderReqInfo.Items)
                {
                    items.Add(Convert(item));
                }
            }
            return new OrderRequestDto
            {
                OrderId = newOrderReqInfo.OrderId,
                Order = new OrderDto
                {
                    ChequeDiscount = newOrderReqInfo.ChequeDiscount.ToString("F2", CultureInfo.InvariantCulture),
                    Extra = newOrderReqInfo.Extra,
                    Items = items,
                    Number = newOrderReqInfo.Number,
                    Place = newOrderReqInfo.Place,
                    Table = newOrderReqInfo.Table,
                    Header = new TokenChequeHeaderDto { Cashier = EncodingString(newOrderReqInfo.Cashier?.Length > 16 ? newOrderReqInfo.Cashier.Substring(0, 16) : newOrderReqInfo.Cashier), Currency = newOrderReqInfo.Currency }
                }
            };
        }

        /// <summary>
        /// Null order gives null; a missing Header leaves Cashier and Currency null, and an empty
        /// or null ChequeDiscount is read as zero rather than parsed.
        /// </summary>
        public static OrderInfo Convert(OrderDto order)
        {
            if (order == null)
            {
                return null;
            }
            List<ReceiptItemInfo> items = new List<ReceiptItemInfo>();
            if (order.Items != null)
            {
                foreach (var item in order.Items)
                {
                    items.Add(Convert(item));
                }
            }
            return new OrderInfo
            {
                Items = items,
                Cashier = EncodingString(order.Header?.Cashier),
                ChequeDiscount = string.IsNullOrEmpty(order.ChequeDiscount) ? decimal.Zero : decimal.Parse(order.ChequeDiscount, System.Globalization.CultureInfo.InvariantCulture),
                Currency = order.Header?.Currency,
                Extra = order.Extra,
                Number = order.Number,
                Place = order.Place,
                Table = order.Table
            };
        }

        /// <summary>
        /// Bill printing sends only the order id and comment blocks; no amounts or items are
        /// converted.
        /// </summary>
        public static BillPrintRequestDto Convert(BillPrintReqInfo billPrintReqInfo)
        {
            return new BillPrintRequestDto
            {
                OrderId = billPrintReqInfo.OrderId,
                Comments = new BillCommentsDto
                {
                    Header = new HeaderCommentsDto { Top = Convert(billPrintReqInfo.HeaderComments?.Top), Doc = Convert(billPrintReqInfo.HeaderComments?.Doc), Info = Convert(billPrintReqInfo.HeaderComments?.Info) },
                    Totals = Convert(billPrintReqInfo.TotalsComments),
                    ItemsBlock = new ItemsBlockCommentsDto
                    {
                        Header = Convert(billPrintReqInfo.ItemsComments?.HeaderComments),
                        Items = Convert(billPrintReqInfo.ItemsComments?.ItemsComments)
                    },
                    SubTotals = Convert(billPrintReqInfo.SubTotalsComments)
                }
            };
        }

        /// <summary>
        /// Mirrors the sale request's comment layout but addresses an existing order by OrderId and
        /// sends payments only; IsGetLink is set to true, as for sales.
        /// </summary>
        public static PayOrderRequestDto Convert(PayOrderReqInfo payOrderReqInfo)
        {
            PayOrderRequestDto payOrderRequest = new PayOrderRequestDto
            {
                OrderId = payOrderReqInfo.OrderId,
                Comments = new SaleCommentsDto
                {
                    Header = new HeaderCommentsDto { Top = Convert(payOrderReqInfo.HeaderComments?.Top), Doc = Convert(payOrderReqInfo.HeaderComments?.Doc), Info = Convert(payOrderReqInfo.HeaderComments?.Info) },
                    Items = new ItemsBlockCommentsDto
                    {
                        Header = Convert(payOrderReqInfo.ItemsComments?.HeaderComments),
                        Items = Convert(payOrderReqInfo.ItemsComments?.ItemsComments)
                    },
                    SubTotals = Convert(payOrderReqInfo.SubTotalsComments),
                    Totals = Convert(payOrderReqInfo.TotalsComments),
                    Payments = new PaymentsCommentsDto
                    {
                        Payments = Convert(payOrderReqInfo.PaymentsComments?.Payments),
                        Change = Convert(payOrderReqInfo.PaymentsComments?.Change)
                    }
                },
                Payments = new List<PaymentDto>(),
                IsGetLink = true
            };
            // Payments start as an empty list, so a null input list still yields a request with no
            // payments rather than a null collection.
            if (payOrderReqInfo.Payments != null)
            {
                foreach (ReceiptPaymentInfo payment in payOrderReqInfo.Payments)
                {
                    payOrderRequest.Payments.Add(Convert(payment));
                }
            }
            return payOrderRequest;
        }
        #endregion

        #region Hepler
        /// <summary>
        /// Round-trips text through CurrentEncoding, so characters the encoding cannot represent
        /// are replaced according to its fallback, then removes every character that char.IsControl
        /// reports, such as tab, carriage return and line feed; "a\tb" becomes "ab".
        /// </summary>
        public static string EncodingString(string str)
        {
            if (str == null)
            {
                return null;
            }
            // The byte round trip is what drops unsupported characters; without it the text would
            // keep characters the encoding cannot map.
            string nameEncoding = CurrentEncoding.GetString(CurrentEncoding.GetBytes(str));
            // The builder is sized to the round-tripped length, the largest the result can be,
            // since characters are only removed.
            StringBuilder sb = new StringBuilder(nameEncoding.Length);
            foreach (char c in nameEncoding)
            {
                if (!char.IsControl(c))
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Encodes each line into a new list of the same length and order; a null list gives null,
        /// and a null element stays null because EncodingString returns null for it.
        /// </summary>
        public static List<string> EncodingStrings(List<string> strs)
        {
            if (strs == null)
            {
                return null;
            }
            List<string> conv = new List<string>();
            foreach (var str in strs)
            {
                conv.Add(EncodingString(str));
            }
            return conv;
        }
        #endregion
    }
}
