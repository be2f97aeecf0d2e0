/*
 * Translates between the caller-facing request and response models and the wire DTOs that the JSON
 * layer sends and receives, in both directions. Outgoing requests (shift open and close, sales,
 * rollbacks, money-backs, orders, reports, comments) are built by reformatting decimals to
 * invariant fixed-point strings, mapping enums to lower- or upper-case wire names, and cleaning
 * free text through EncodingString. Incoming DTOs are turned back into response models by parsing
 * invariant decimal strings and enum names. Two static properties are shared by every method:
 * CurrentEncoding, used for text cleaning and for Base64 payloads, and DfsKind, which controls DFS
 * shift opening and DFS sale fields. Both must be assigned before the conversions that read them
 * are called.
 */
using JalveVik.Dto;
using JalveVik.Model;
using JalveVik.Model.Enum;
using JalveVik.Model.Request;
using JalveVik.Model.Response;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace JalveVik
{
    static class Converter
    {
        /// <summary>
        /// Process-wide encoding used by EncodingString, by barcode comment encoding and by
        /// decoding shift UserData; while it is null, every one of those paths throws
        /// NullReferenceException.
        /// </summary>
        public static Encoding CurrentEncoding { get; set; }
        /// <summary>
        /// Process-wide DFS mode. Convert(OpenShiftReqInfo) refuses to build a request while it is
        /// null, and the sale conversion uses it to decide whether the DFS flight number goes to
        /// Flight or to Train.
        /// </summary>
        public static DfsKindType? DfsKind { get; set; }

        /// <summary>
        /// Exact, case-sensitive match on the server's error code string; null, or any code not
        /// listed here, maps to ExceptionType.Unknown instead of throwing.
        /// </summary>
        public static ExceptionType ConvertExceptionCode(string exceptionCode)
        {
            switch (exceptionCode)
            {
                case "$.avtpcr.shift.opened":
                    return ExceptionType.Avtpcr_shift_opened;
                case "$.avtpcr.shift.closed":
                    return ExceptionType.Avtpcr_shift_closed;
                case "tokens.manager.missing":
                    return ExceptionType.Tokens_manager_missing;
                case "$.avtpcr.shift.exceed":
                    return ExceptionType.ShiftExceed;
                case "tsrv.storage.entry-not-found":
                    return ExceptionType.Tsrv_storage_entry_not_found;
                default:
                    return ExceptionType.Unknown;
            }
        }

        /// <summary>
        /// Only Default and Restaurant have a wire name; Dfs, any other value and null return null,
        /// because DFS shifts are opened through the OpenShiftDfsDto overload instead.
        /// </summary>
        public static string Convert(OpenShiftType? shiftType)
        {
            switch (shiftType)
            {
                case OpenShiftType.Default:
                    return "default";
                case OpenShiftType.Restaurant:
                    return "restaurant";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds the DFS shift-open body and accepts only one shape of input; any other
        /// combination falls through to the throw below.
        /// </summary>
        public static OpenShiftDfsDto Convert(OpenShiftReqInfo openShiftInfo)
        {
            // All three conditions are required: type Dfs, a rates collection, and DfsKind already
            // assigned. A non-DFS type, null Rates, or an unset DfsKind all end in the generic
            // exception.
            if (openShiftInfo.Type == OpenShiftType.Dfs && openShiftInfo.Rates != null && DfsKind != null)
            {
                var rates = new Dictionary<string, RateDto>();
                foreach (var rate in openShiftInfo.Rates)
                {
                    // Each rate sum is scaled to an integer in ten-thousandths, keyed by the
                    // currency's enum name; for example 1.2345 becomes 12345 and 0.00015 becomes
                    // 1, because the int cast drops the remaining fraction.
                    rates.Add(rate.Key.ToString(), new RateDto { Sum = (int)(rate.Value.Sum * 10000), Per = rate.Value.Per});
                }

                return new OpenShiftDfsDto
                {
                    Mode = new ModeDto 
                    {
                        Dfs = new ModeDfsDto
                        {
                            Kind = Convert(DfsKind.Value),
                            Rates = rates
                        }
                    }
                };
            }
            // Thrown as a plain Exception, not a typed one, so callers can only distinguish it by
            // catching Exception.
            throw new Exception("Неверно указаны данные для открытия смены!");
        }

        /// <summary>
        /// Reverse of the rate scaling above: 12345 becomes 1.2345m. A null dictionary gives an
        /// empty result rather than null.
        /// </summary>
        public static Dictionary<CurrencyType, RateReqInfo> Convert(Dictionary<string, RateDto> ratesDto)
        {
            var resultList = new Dictionary<CurrencyType, RateReqInfo>();
            if (ratesDto != null)
            {
                foreach (var rate in ratesDto)
                {
                    // Enum.Parse is case-sensitive and throws ArgumentException for a key that
                    // names no CurrencyType member; a numeric key string is accepted as the member
                    // with that value.
                    resultList.Add((CurrencyType)Enum.Parse(typeof(CurrencyType), rate.Key), new RateReqInfo { Per = rate.Value.Per, Sum = (decimal)rate.Value.Sum / 10000 });
                }
            }
            return resultList;
        }

        public static int Convert(DfsKindType dfsKind)
        {
            // Railway is sent as 1, and every other kind, Airport included, as 0.
            return dfsKind == DfsKindType.Railway ? 1 : 0;
        }

        public static VersionRespInfo Convert(VersionDto version)
        {
            return new VersionRespInfo
            {
                Version = version.Version,
                Build = version.Build,
                Kind = version.Kind
            };
        }

        public static TokenRespInfo Convert(TokenInfoDto token)
        {
            return new TokenRespInfo
            {
                DeviceId = token.DeviceId,
                IsCompatible = token.IsCompatible,
                IsConfigured = token.IsConfigured,
                OperatorCode = token.OperatorCode,
                Organization = token.Organization,
                PinCodeLength = token.PinCodeLength,
                PukCodeLength = token.PukCodeLength,
                Serial = token.Serial,
                TaxNumber = token.TaxNumber,
                Version = token.Version,
                ServerConfig = token.ServerConfig == null ? null : new ServerConfigRespInfo
                {
                    ChwMaxValue = token.ServerConfig.ChwMaxValue,
                    LastUpdate = token.ServerConfig.LastUpdate,
                    Organization = token.ServerConfig.Organization,
                    TradePoint = token.ServerConfig.TradePoint == null ? null : new TradePointRespInfo
                    {
                        Addres = token.ServerConfig.TradePoint.Addres,
                        Name = token.ServerConfig.TradePoint.Name
                    }
                }
            };
        }

        /// <summary>
        /// Both fields must be present: decimal.Parse throws on a null or non-invariant amount (for
        /// example "12,50"), and Enum.Parse throws on an unknown currency name.
        /// </summary>
        public static CashInSumRespInfo Convert(CashInDto cashIn)
        {
            return new CashInSumRespInfo
            {
                Sum = decimal.Parse(cashIn.Cash, CultureInfo.InvariantCulture),
                Currency = (CurrencyType)Enum.Parse(typeof(CurrencyType), cashIn.Currency)
            };
        }

        /// <summary>
        /// A missing shift state leaves ShiftState null. A shift state without cash-in data leaves
        /// CashInSum null, not an empty list.
        /// </summary>
        public static TokenStateRespInfo Convert(TokenStateDto tokenState)
        {
            List<CashInSumRespInfo> cashIn = null;
            if (tokenState.ShiftStateDto?.CashIn != null)
            {
                cashIn = new List<CashInSumRespInfo>();
                foreach(var cash in tokenState.ShiftStateDto.CashIn)
                {
                    // Cash-in keys are currency names and values are invariant decimal strings, so
                    // "12.50" becomes 12.5m; a bad key or value aborts the whole conversion.
                    cashIn.Add(new CashInSumRespInfo
                    {
                        Currency = (CurrencyType)Enum.Parse(typeof(CurrencyType), cash.Key),
                        Sum = decimal.Parse(cash.Value, CultureInfo.InvariantCulture)
                    });
                }
            }

            // UserData arrives as Base64 and is decoded to bytes, then to text with
            // CurrentEncoding. Null or empty UserData gives null, and a malformed Base64 string
            // throws FormatException.
            return new TokenStateRespInfo
            {
                LastUid = tokenState.LastUid,
                ShiftState = tokenState.ShiftStateDto == null ? null : new ShiftStateRespInfo
                {
                    NextChequeNumber = tokenState.ShiftStateDto.NextChequeNumber,
                    ShiftNumber = tokenState.ShiftStateDto.ShiftNumber,
                    ShiftOpenDate = tokenState.ShiftStateDto.ShiftOpenDate,
                    TradePointInformation = tokenState.ShiftStateDto.TradePointInformation,
                    UserData = string.IsNullOrEmpty(tokenState.ShiftStateDto.UserData) ? null : CurrentEncoding.GetString(System.Convert.FromBase64String(tokenState.ShiftStateDto.UserData)),
                    CashInSum = cashIn
                }
            };
        }

        /// <summary>
        /// BlockReasons stays null when the DTO has none, so callers must handle null rather than
        /// an empty list.
        /// </summary>
        public static UpdateStatusRespInfo Convert(UpdateStatusDto updateStatus)
        {
            List<BlockReasonsRespInfo> blockReasons = null;
            if (updateStatus.BlockReasons != null)
            {
                blockReasons = new List<BlockReasonsRespInfo>();
                foreach(var reason in updateStatus.BlockReasons)
                {
                    blockReasons.Add(new BlockReasonsRespInfo {Code = reason.Code, Message = reason.Message});
                }
            }
            return new UpdateStatusRespInfo
            {
                BlockReasons = blockReasons, 
                ChwMaxValue = updateStatus.ChwMaxValue,
                CompanyName = updateStatus.CompanyName,
                IsActive = updateStatus.IsActive,
                RegNumber = updateStatus.RegNumber,
                TaxNumber = updateStatus.TaxNumber,
                TradeAddr = updateStatus.TradeAddr,
                TradeName = updateStatus.TradeName
            };
        }

        /// <summary>
        /// Exact, case-sensitive match. "unknown", null and any unlisted status all become
        /// SkoStatusType.Unknown.
        /// </summary>
        public static SkoStatusType Convert(string value)
        {
            switch (value)
            {
                case "active":
                    return SkoStatusType.Active;
                case "unknown":
                    return SkoStatusType.Unknown;
                case "blocked":
                    return SkoStatusType.Blocked;
                default:
                    return SkoStatusType.Unknown;
            }
        }

        public static ReceiptRequestDto Convert(CopyRecReqInfo reqInfo)
        {
            return new ReceiptRequestDto
            {
                Number = reqInfo.ReceiptNumber,
                ShiftNumber = reqInfo.ShiftNumber
            };
        }

        /// <summary>
        /// A null DTO gives null, but Header is dereferenced without a check, so a non-null DTO
        /// must always carry a header.
        /// </summary>
        public static FiscalReceiptRespInfo Convert(FiscalInfoDto fiscalInfoDto)
        {
            if (fiscalInfoDto == null)
                return null;

            var errors = new Dictionary<string, string>();
            if (fiscalInfoDto.Error != null)
            {
                // Storage errors win over printing errors: when both are present, only the storage
                // error is copied, so Errors never holds more than one entry.
                if (fiscalInfoDto.Error.Storage != null)
                {
                    errors.Add(fiscalInfoDto.Error.Storage.Name, fiscalInfoDto.Error.Storage.Description);
                }
                else if (fiscalInfoDto.Error.Printing != null)
                {
                    errors.Add(fiscalInfoDto.Error.Printing.Name, fiscalInfoDto.Error.Printing.Description);
                }
            }
            // EscPos is returned twice, as the raw Base64 text and as decoded bytes; an empty
            // string gives an empty EscPosBase64 but a null EscPos.
            return new FiscalReceiptRespInfo
            {
                Uid = fiscalInfoDto.Header.Uid,
                DateTime = fiscalInfoDto.Header.DateTime,
                Number = fiscalInfoDto.Header.Number,
                ShiftNumber = fiscalInfoDto.Header.ShiftNumber,
                Link = fiscalInfoDto.Extra?.Link,
                Errors = errors,
                EscPosBase64 = fiscalInfoDto.Extra?.Custom?.EscPos,
                EscPos = string.IsNullOrEmpty(fiscalInfoDto.Extra?.Custom?.EscPos) ? null : System.Convert.FromBase64String(fiscalInfoDto.Extra.Custom.EscPos)
            };
        }

        /// <summary>
        /// Returns null both for a null request and for one with no comment lists, so the caller
        /// sends no body for a plain X-report.
        /// </summary>
        public static PrintXReportRequestDto Convert(XReportReqInfo reportReqInfo)
        {
            if (reportReqInfo == null || (reportReqInfo.BeforeComments == null && reportReqInfo.AfterComments == null))
                return null;

            return new PrintXReportRequestDto
            {
                Comments = Convert(reportReqInfo.AfterComments, reportReqInfo.BeforeComments)
            };
        }

        /// <summary>
        /// Only when both lists are null is the result null. Any non-null list, even an empty one,
        /// produces a CommentsDto whose After and Before lists are always non-null, possibly empty.
        /// </summary>
        public static CommentsDto Convert(List<CommentReqInfo> afterComments, List<CommentReqInfo> beforeComments)
        {
            if (afterComments == null && beforeComments == null)
                return null;

            var comments = new CommentsDto
            {
                After = new List<CommentDto>(),
                Before = new List<CommentDto>()
            };
            if (afterComments != null && afterComments.Count > 0)
            {
                foreach (var comment in afterComments)
                {
                    comments.After.Add(Convert(comment));
                }
            }
            if (beforeComments != null && beforeComments.Count > 0)
            {
                foreach (var comment in beforeComments)
                {
                    comments.Before.Add(Convert(comment));
                }
            }
            return comments;
        }

        /// <summary>
        /// Rewrites comment.Content, and for bold text sets Dh and Dw, on the caller's own object,
        /// so the caller sees the encoded content after this returns.
        /// </summary>
        public static CommentDto Convert(CommentReqInfo comment)
        {
            // Barcode payloads are sent as Base64 of their bytes in CurrentEncoding; for example,
            // a content of "123" is sent as the Base64 form of those three bytes.
            if (comment.CommentType == CommentReqType.Barcode)
            {
                comment.Content = System.Convert.ToBase64String(CurrentEncoding.GetBytes(comment.Content)) ;
            }
            if (comment.CommentType == CommentReqType.Text)
            {
                // The {bold} marker is removed wherever it appears and switches on both double
                // height and double width; "{bold}Total" is sent as "Total" with Dh and Dw true.
                if (comment.Content.Contains("{bold}"))
                {
                    comment.Content = comment.Content.Replace("{bold}", string.Empty);
                    comment.Dh = true;
                    comment.Dw = true;
                }
                // Text comments have control characters, newlines included, stripped; comment
                // types that are neither barcode nor text keep their content unchanged.
                comment.Content = EncodingString(comment.Content, true);
            }
            return new CommentDto
            {
                Align = Convert(comment.Align),
                Content = comment.Content,
                Dh = comment.Dh,
                Dw = comment.Dw,
                Height = comment.Height,
                Size = comment.Size,
                Width = comment.Width,
                Transient = comment.Transient,
                Kind = Convert(comment.BarcodeType),
                Type = ConvertType(comment)
            };
        }

        /// <summary>
        /// Maps alignment to the upper-case wire names; null and any value not listed give null,
        /// which leaves alignment out of the request.
        /// </summary>
        public static string Convert(AlignCommentType? commentType)
        {
            if (commentType == null)
                return null;

            switch (commentType)
            {
                case AlignCommentType.Left:
                    return "LEFT";
                case AlignCommentType.Right:
                    return "RIGHT";
                case AlignCommentType.Center:
                    return "CENTER";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Qr has no case here, so a QR comment sends a null Kind; the QR choice travels in Type
        /// instead, through ConvertType.
        /// </summary>
        public static string Convert(BarcodeCommentType? barcodeType)
        {
            switch (barcodeType)
            {
                case BarcodeCommentType.Code128:
                    return "CODE128";
                case BarcodeCommentType.Ean13:
                    return "EAN13";
                case BarcodeCommentType.Code39:
                    return "CODE39";
                default:
                    return null;
            }
        }

        /// <summary>
        /// A barcode comment with a null BarcodeType is compared as the enum's zero value. Every
        /// non-barcode type, not only Text, is labelled "TEXT".
        /// </summary>
        public static string ConvertType(CommentReqInfo comment)
        {
            if (comment.CommentType == CommentReqType.Barcode)
            {
                if (comment.BarcodeType.GetValueOrDefault() == BarcodeCommentType.Qr)
                {
                    return "QR";
                }
                return "BARCODE";
            }
            else return "TEXT";
        }

        /// <summary>
        /// Counters and TotalIncome are iterated without a null check, so a non-null report DTO
        /// must carry both collections, even if they are empty.
        /// </summary>
        public static ReportRespInfo Convert(ReportDto reportDto)
        {
            if (reportDto == null)
                return null;

            var report = new ReportRespInfo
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
                TotalIncome = new Dictionary<CurrencyType, decimal>(),
                Errors = new Dictionary<string, string>(),
            };

            // Each counter entry becomes one currency item. Every sub-counter that is missing
            // stays null, and every present one must carry invariant decimal strings in each sum
            // field, or decimal.Parse throws and the whole report conversion fails.
            foreach(var counter in reportDto.Counters)
            {
                var currencyItem = new ReportCurrencyItemRespInfo
                {
                    Additional = counter.Value?.Additional == null ? null : new AdditionalReportCounterRespInfo
                    {
                        ThirdParty = counter.Value?.Additional?.ThirdParty == null ? null : new ThirdPartyAdditionalReportCounterRespInfo
                        {
                            Rollback = counter.Value?.Additional?.ThirdParty?.Rollback == null ? null : new QtySumCounterRespInfo 
                            {
                                Count = counter.Value.Additional.ThirdParty.Rollback.Count,
                                Sum = decimal.Parse(counter.Value.Additional.ThirdParty.Rollback.Sum, CultureInfo.InvariantCulture)
                            },
                            Total = counter.Value?.Additional?.ThirdParty?.Total == null ? null : new QtySumCounterRespInfo 
                            {
                                Count = counter.Value.Additional.ThirdParty.Total.Count,
                                Sum = decimal.Parse(counter.Value.Additional.ThirdParty.Total.Sum, CultureInfo.InvariantCulture)
                            },
                        },
                    },
                    ClientWithdraws = counter.Value?.ClientWithdraws == null ? null : new QtySumCounterRespInfo
                    {
                        Count = counter.Value.ClientWithdraws.Count,
                        Sum = decimal.Parse(counter.Value.ClientWithdraws.Sum, CultureInfo.InvariantCulture)
                    },
                    Deposits = counter.Value?.Deposits == null ? null : new QtySumCounterRespInfo 
                    {
                        Count = counter.Value.Deposits.Count,
                        Sum = decimal.Parse(counter.Value.Deposits.Sum, CultureInfo.InvariantCulture)
                    },
                    MarkingSi = counter.Value?.MarkingSi == null ? null : new QtySumCounterRespInfo 
                    {
                        Count = counter.Value.MarkingSi.Count,
                        Sum = decimal.Parse(counter.Value.MarkingSi.Sum, CultureInfo.InvariantCulture)
                    },
                    MarkingUkz = counter.Value?.MarkingUkz == null ? null : new QtySumCounterRespInfo 
                    {
                        Count = counter.Value.MarkingUkz.Count,
                        Sum = decimal.Parse(counter.Value.MarkingUkz.Sum, CultureInfo.InvariantCulture)
                    },
                    MoneyBacks = counter.Value?.MoneyBacks == null ? null : new PayQtySumCounterRespInfo 
                    {
                        Count = counter.Value.MoneyBacks.Count,
                        Sum = decimal.Parse(counter.Value.MoneyBacks.Sum, CultureInfo.InvariantCulture),
                        Card = decimal.Parse(counter.Value.MoneyBacks.Card, CultureInfo.InvariantCulture),
                        Cash = decimal.Parse(counter.Value.MoneyBacks.Cash, CultureInfo.InvariantCulture),
                        Other = decimal.Parse(counter.Value.MoneyBacks.Other, CultureInfo.InvariantCulture),
                    },
                    Rollbacks = counter.Value?.Rollbacks == null ? null : new PayQtySumCounterRespInfo 
                    {
                        Count = counter.Value.Rollbacks.Count,
                        Sum = decimal.Parse(counter.Value.Rollbacks.Sum, CultureInfo.InvariantCulture),
                        Card = decimal.Parse(counter.Value.Rollbacks.Card, CultureInfo.InvariantCulture),
                        Cash = decimal.Parse(counter.Value.Rollbacks.Cash, CultureInfo.InvariantCulture),
                        Other = decimal.Parse(counter.Value.Rollbacks.Other, CultureInfo.InvariantCulture),
                    },
                    Sales = counter.Value?.Sales == null ? null : new PayQtySumCounterRespInfo 
                    {
                        Count = counter.Value.Sales.Count,
                        Sum = decimal.Parse(counter.Value.Sales.Sum, CultureInfo.InvariantCulture),
                        Card = decimal.Parse(counter.Value.Sales.Card, CultureInfo.InvariantCulture),
                        Cash = decimal.Parse(counter.Value.Sales.Cash, CultureInfo.InvariantCulture),
                        Other = decimal.Parse(counter.Value.Sales.Other, CultureInfo.InvariantCulture),
                    },
                    SiRefund = counter.Value?.SiRefund == null ? null : new QtySumCounterRespInfo 
                    {
                        Count = counter.Value.SiRefund.Count,
                        Sum = decimal.Parse(counter.Value.SiRefund.Sum, CultureInfo.InvariantCulture),
                    },
                    SiRollback = counter.Value?.SiRollback == null ? null : new QtySumCounterRespInfo 
                    {
                        Count = counter.Value.SiRollback.Count,
                        Sum = decimal.Parse(counter.Value.SiRollback.Sum, CultureInfo.InvariantCulture),
                    },
                    UkzRefund = counter.Value?.UkzRefund == null ? null : new QtySumCounterRespInfo 
                    {
                        Count = counter.Value.UkzRefund.Count,
                        Sum = decimal.Parse(counter.Value.UkzRefund.Sum, CultureInfo.InvariantCulture),
                    },
                    UkzRollback = counter.Value?.UkzRollback == null ? null : new QtySumCounterRespInfo 
                    {
                        Count = counter.Value.UkzRollback.Count,
                        Sum = decimal.Parse(counter.Value.UkzRollback.Sum, CultureInfo.InvariantCulture),
                    },
                    Withdraws = counter.Value?.Withdraws == null ? null : new QtySumCounterRespInfo 
                    {
                        Count = counter.Value.Withdraws.Count,
                        Sum = decimal.Parse(counter.Value.Withdraws.Sum, CultureInfo.InvariantCulture),
                    },
                };
                // Keys are parsed as CurrencyType names; two keys that resolve to the same member,
                // for example a name and its numeric value, make Add throw ArgumentException.
                report.CurrencyItems.Add((CurrencyType)Enum.Parse(typeof(CurrencyType), counter.Key), currencyItem);
            }

            foreach (var income in reportDto.TotalIncome)
            {
                // Totals per currency follow the same parsing rules as the counters; "1500.00"
                // becomes 1500.00m.
                report.TotalIncome.Add((CurrencyType)Enum.Parse(typeof(CurrencyType), income.Key), decimal.Parse(income.Value, CultureInfo.InvariantCulture));
            }

            // Same precedence as fiscal receipts: a storage error hides any printing error.
            if (reportDto.Error != null)
            {
                if (reportDto.Error.Storage != null)
                {
                    report.Errors.Add(reportDto.Error.Storage.Name, reportDto.Error.Storage.Description);
                }
                else if (reportDto.Error.Printing != null)
                {
                    report.Errors.Add(reportDto.Error.Printing.Name, reportDto.Error.Printing.Description);
                }
            }

            return report;
        }

        /// <summary>
        /// Sum is formatted with two decimals in the invariant culture, so 12.5 is sent as "12.50"
        /// and 3.456 as "3.46".
        /// </summary>
        public static NewSumChequeRequestDto Convert(NewDWSumReqInfo newDWSumReqInfo)
        {
            return new NewSumChequeRequestDto
            {
                Comments = Convert(newDWSumReqInfo.AfterComments, newDWSumReqInfo.BeforeComments),
                UniqueId = newDWSumReqInfo.Unc,
                SumChequeData = new SumChequeDataDto
                {
                    Sum = newDWSumReqInfo.Sum.ToString("F2", CultureInfo.InvariantCulture),
                    Header = Convert(newDWSumReqInfo.Cashier, newDWSumReqInfo.Currency),
                }
            };
        }

        /// <summary>
        /// The cashier name is cut to its first 20 characters before control characters are
        /// removed, so the result can be shorter than 20. A null currency is sent as the name of
        /// the enum's zero value, not as null.
        /// </summary>
        public static TokenChequeHeaderDto Convert(string cashier, CurrencyType? currency)
        {
            return new TokenChequeHeaderDto
            {
                Cashier = EncodingString((cashier?.Length ?? 0) > 20 ? cashier.Substring(0, 20) : cashier, true),
                Currency = currency.GetValueOrDefault().ToString()
            };
        }

        /// <summary>
        /// Applies the same 20-character cut and text cleaning as the cheque header, and adds
        /// comments.
        /// </summary>
        public static CloseShiftDto Convert(CloseShiftReqInfo reqInfo)
        {
            return new CloseShiftDto
            {
                Cashier = EncodingString((reqInfo.Cashier?.Length ?? 0) > 20 ? reqInfo.Cashier.Substring(0, 20) : reqInfo.Cashier, true),
                Comments = Convert(reqInfo.AfterComments, reqInfo.BeforeComments)
            };
        }

        /// <summary>
        /// Items, Payments and Emails are always non-null lists in the output. Changes and Dfs are
        /// created only when the request supplies them, so they are left out otherwise.
        /// </summary>
        public static NewSaleRequestDto Convert(NewSaleReqInfo newSaleInfo)
        {
            var dto = new NewSaleRequestDto
            {
                Sale = new NewSaleDto
                {
                    ChequeDiscountSum = newSaleInfo.ChequeDiscountSum.ToString("F2", CultureInfo.InvariantCulture),
                    ChequeMarkupSum = newSaleInfo.ChequeMarkupSum.ToString("F2", CultureInfo.InvariantCulture),
                    Header = Convert(newSaleInfo.Cashier, newSaleInfo.Currency),
                    Items = new List<ItemDto>(),
                    Payments = new List<PaymentDto>(),
                    TpTaxNumber = newSaleInfo.TpTaxMarkup
                },
                Comments = Convert(newSaleInfo.AfterComments, newSaleInfo.BeforeComments),
                UniqueId = newSaleInfo.Unc,
                Emails = new List<string>()
            };
            // Null and empty addresses are dropped; whitespace-only addresses and duplicates are
            // kept as given.
            if (newSaleInfo.Emails != null)
            {
                foreach (var email in newSaleInfo.Emails)
                {
                    if (!string.IsNullOrEmpty(email))
                    {
                        dto.Emails.Add(email);
                    }
                }
            }
            if (newSaleInfo.Items != null)
            {
                foreach (var item in newSaleInfo.Items)
                {
                    dto.Sale.Items.Add(Convert(item));
                }
            }
            if (newSaleInfo.Payments != null)
            {
                foreach (var payment in newSaleInfo.Payments)
                {
                    dto.Sale.Payments.Add(Convert(payment));
                }
            }
            if (newSaleInfo.Changes != null)
            {
                dto.Sale.Changes = new List<ChangeDto>();
                foreach (var change in newSaleInfo.Changes)
                {
                    dto.Sale.Changes.Add(Convert(change));
                }
            }
            // The one FlightNumber value is routed by DfsKind: to Flight for Airport and to Train
            // for Railway. Any other kind leaves both null, and an unset DfsKind is compared as
            // the enum's zero value.
            if (newSaleInfo.Dfs != null)
            {
                dto.Sale.Dfs = new DfsSaleDto
                {
                    Customer = newSaleInfo.Dfs.Customer,
                    DocNumber = newSaleInfo.Dfs.DocNumber,
                    Flight = DfsKind.GetValueOrDefault() == DfsKindType.Airport ? newSaleInfo.Dfs.FlightNumber : null,
                    Train = DfsKind.GetValueOrDefault() == DfsKindType.Railway ? newSaleInfo.Dfs.FlightNumber : null
                };
            }
            return dto;
        }

        /// <summary>
        /// Builds the item code as a one-key dictionary named after the code type; a code type with
        /// no case below leaves the dictionary empty.
        /// </summary>
        public static ItemDto Convert(ReceiptItemReqInfo itemInfo)
        {
            var code = new Dictionary<string, object>();
            var scans = new List<object>();
            switch (itemInfo.CodeType)
            {
                case CodeItemType.Code:
                case CodeItemType.Gtin:
                case CodeItemType.Service:
                case CodeItemType.Prepayment:
                    // The code is sent trimmed under its type name: a Gtin code of " 4810 "
                    // becomes {"gtin": "4810"}; a null code is sent as a null value.
                    code.Add(Convert(itemInfo.CodeType), itemInfo.Code?.Trim());
                    break;
                case CodeItemType.Scan:
                    // ScanCode must be non-null for scan items, or the foreach throws. Each
                    // scanned code becomes its own one-entry dictionary, giving for example
                    // {"scan": [{"ukz": "..."}, {"si": "..."}]}.
                    foreach (var scan in itemInfo.ScanCode)
                    {
                        scans.Add(new Dictionary<string, string> { { Convert(scan.Key), scan.Value?.Trim() } });
                    }
                    code.Add(Convert(itemInfo.CodeType), scans);
                    break;
            }
            // Name keeps newline and carriage-return characters (isRemoveNewLine false), while the
            // section name has them removed. Amounts use two decimals and quantity three, so 1.5
            // is sent as "1.500"; Discount and Markup stay null when not given.
            var item = new ItemDto
            {
                Id = itemInfo.Id,
                DfsCode = itemInfo.DfsCode,
                Name = EncodingString(itemInfo.Name, false),
                Discount = itemInfo.Discount?.ToString("F2", CultureInfo.InvariantCulture),
                Markup = itemInfo.Markup?.ToString("F2", CultureInfo.InvariantCulture),
                Price = itemInfo.Price.ToString("F2", CultureInfo.InvariantCulture),
                Quantity = itemInfo.Quantity.ToString("F3", CultureInfo.InvariantCulture),
                TaxRate = Convert(itemInfo.TaxRate),
                
                Section = itemInfo.SectionId == null ? null : new ItemSectionDto
                {
                    Code = itemInfo.SectionId.Value,
                    Name = EncodingString(itemInfo.SectionName, true)
                },
                Code = code
            };

            return item;
        }

        /// <summary>
        /// Wire keys for the item code dictionary; an unlisted value returns null, which would make
        /// the code dictionary's Add throw ArgumentNullException.
        /// </summary>
        public static string Convert(CodeItemType codeItemType)
        {
            switch (codeItemType)
            {
                case CodeItemType.Code:
                    return "code";
                case CodeItemType.Gtin:
                    return "gtin";
                case CodeItemType.Service:
                    return "service";
                case CodeItemType.Prepayment:
                    return "prepayment";
                case CodeItemType.Scan:
                    return "scan";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Keys for scanned sub-codes; an unlisted value returns null, which the per-scan
        /// dictionary initializer rejects with ArgumentNullException.
        /// </summary>
        public static string Convert(ScanCodeItemType scanCodeItemType)
        {
            switch (scanCodeItemType)
            {
                case ScanCodeItemType.Gtin:
                    return "gtin";
                case ScanCodeItemType.Ukz:
                    return "ukz";
                case ScanCodeItemType.Si:
                    return "si";
                case ScanCodeItemType.Unknown:
                    return "unknown";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Lower-case tax rate names; null or an unlisted rate gives null.
        /// </summary>
        public static string Convert(TaxRateType? taxRateType)
        {
            switch (taxRateType)
            {
                case TaxRateType.Tax0:
                    return "tax0";
                case TaxRateType.Tax10:
                    return "tax10";
                case TaxRateType.Tax20:
                    return "tax20";
                case TaxRateType.Tax25:
                    return "tax25";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Unlike the cheque header, a null payment currency stays null here instead of defaulting
        /// to the enum's zero value.
        /// </summary>
        public static PaymentDto Convert(ReceiptPaymentReqInfo paymentInfo)
        {
            return new PaymentDto
            {
                Name = EncodingString(paymentInfo.Name, true),
                PaymentType = Convert(paymentInfo.PaymentType),
                Ref = paymentInfo.Ref,
                Value = paymentInfo.Value.ToString("F2", CultureInfo.InvariantCulture),
                Currency = paymentInfo.Currency?.ToString()
            };
        }

        /// <summary>
        /// Lower-case payment kind names; an unlisted kind gives null.
        /// </summary>
        public static string Convert(PaymentType paymentType)
        {
            switch (paymentType)
            {
                case PaymentType.Cash:
                    return "cash";
                case PaymentType.Cashless:
                    return "cashless";
                case PaymentType.Other:
                    return "other";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Change amounts use the same two-decimal invariant format as payments; the currency is
        /// sent as its enum name.
        /// </summary>
        public static ChangeDto Convert(ReceiptChangeReqInfo changeInfo)
        {
            return new ChangeDto
            {
                Sum = changeInfo.Sum.ToString("F2", CultureInfo.InvariantCulture),
                Currency = changeInfo.Currency.ToString()
            };
        }

        /// <summary>
        /// A rollback carries only the header, the target receipt number, the unique id and
        /// comments; no items or payments are converted.
        /// </summary>
        public static NewRollbackRequestDto Convert(NewRollbackReqInfo newRollbackInfo)
        {
            return new NewRollbackRequestDto
            {
                Rollback = new NewRollbackDto
                {
                    Header = Convert(newRollbackInfo.Cashier, newRollbackInfo.Currency),
                    TargetNum = newRollbackInfo.TargetNum
                },
                UniqueId = newRollbackInfo.Unc,
                Comments = Convert(newRollbackInfo.AfterComments, newRollbackInfo.BeforeComments)
            };
        }

        /// <summary>
        /// Payments and items are always sent as lists, empty when the request has none, and are
        /// converted with the same rules as for a sale.
        /// </summary>
        public static NewMoneyBackRequestDto Convert(NewMoneyBackReqInfo newMoneyBackInfo)
        {
            var payments = new List<PaymentDto>();
            if (newMoneyBackInfo.Payments != null)
            {
                foreach (var payment in newMoneyBackInfo.Payments)
                {
                    payments.Add(Convert(payment));
                }
            }
            var items = new List<ItemDto>();
            if (newMoneyBackInfo.Items != null)
            {
                foreach (var item in newMoneyBackInfo.Items)
                {
                    items.Add(Convert(item));
                }
            }
            return new NewMoneyBackRequestDto
            {
                MoneyBack = new NewMoneyBackDto
                {
                    Header = Convert(newMoneyBackInfo.Cashier, newMoneyBackInfo.Currency),
                    Items = items,
                    Payments = payments
                },
                UniqueId = newMoneyBackInfo.Unc,
                Comments = Convert(newMoneyBackInfo.AfterComments, newMoneyBackInfo.BeforeComments)
            };
        }

        /// <summary>
        /// The cashier gets the same 20-character cut and cleaning as in cheque headers. PrePayment
        /// is converted through the matching overload only when present, and Discount and Markup
        /// stay null when absent.
        /// </summary>
        public static CreateOrEditOrderDto Convert(NewOrderReqInfo newOrderReqInfo)
        {
            var items = new List<ItemDto>();
            if (newOrderReqInfo.Items != null)
            {
                foreach (var item in newOrderReqInfo.Items)
                {
                    items.Add(Convert(item));
                }
            }
            return new CreateOrEditOrderDto
            {
                OrderId = newOrderReqInfo.OrderId,
                Cashier = EncodingString((newOrderReqInfo.Cashier?.Length ?? 0) > 20 ? newOrderReqInfo.Cashier.Substring(0, 20) : newOrderReqInfo.Cashier, true),
                Table = newOrderReqInfo.Table,
                Place = newOrderReqInfo.Place,
                Discount = newOrderReqInfo.Discount?.ToString("F2", CultureInfo.InvariantCulture),
                Markup = newOrderReqInfo.Markup?.ToString("F2", CultureInfo.InvariantCulture),
                PrePayment = newOrderReqInfo.PrePayment == null ? null : Convert(newOrderReqInfo.PrePayment),
                Items = items
            };
        }

        /// <summary>
        /// A null DTO or a null order map gives an empty list. Each entry's key is the order id,
        /// and its sum must be an invariant decimal string.
        /// </summary>
        public static List<OrderRespInfo> Convert(OrdersInformationDto ordersDto)
        {
            var result = new List<OrderRespInfo>();
            if (ordersDto?.Orders != null)
            {
                foreach(var order in ordersDto.Orders)
                {
                    result.Add(new OrderRespInfo 
                    {
                        OrderId = order.Key,
                        Sum = decimal.Parse(order.Value.Sum, CultureInfo.InvariantCulture),
                        BillNumber = order.Value.BillNumber
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// The order's comments, unique id and filtered emails go inside Bundle, not at the top
        /// level as they do for a sale.
        /// </summary>
        public static PayOrderDto Convert(PayOrderReqInfo payOrderInfo)
        {
            var payments = new List<PaymentDto>();
            if (payOrderInfo.Payments != null)
            {
                foreach (var payment in payOrderInfo.Payments)
                {
                    payments.Add(Convert(payment));
                }
            }
            var payOrder = new PayOrderDto
            {
                OrderId = payOrderInfo.OrderId,
                Payments = payments,
                Bundle = new BundleDto
                {
                    Comments = Convert(payOrderInfo.AfterComments, payOrderInfo.BeforeComments),
                    UniqueId = payOrderInfo.Unc,
                    Emails = new List<string>()
                }
            };
            if(payOrderInfo.Emails != null)
            {
                foreach (var email in payOrderInfo.Emails)
                {
                    // Null and empty addresses are skipped, matching the sale conversion.
                    if (!string.IsNullOrEmpty(email))
                    {
                        payOrder.Bundle.Emails.Add(email);
                    }
                }
            }

            return payOrder;
        }

        /// <summary>
        /// Passes only the order id and the optional comments, which are null when the request has
        /// neither list.
        /// </summary>
        public static BillOrderRequestDto Convert(BillOrderReqInfo billOrderInfo)
        {
            return new BillOrderRequestDto
            {
                OrderId = billOrderInfo.OrderId,
                Comments = Convert(billOrderInfo.AfterComments, billOrderInfo.BeforeComments)
            };
        }

        /// <summary>
        /// Cleans text for the device in two steps: it round-trips the string through
        /// CurrentEncoding, so characters the encoding cannot represent become whatever its
        /// fallback produces, then it drops control characters. A null input gives null.
        /// </summary>
        public static string EncodingString(string str, bool isRemoveNewLine = true)
        {
            if (str == null)
                return null;

            // The encode-then-decode round trip is what turns characters the device encoding lacks
            // into its fallback characters, so the text sent matches what the device can print.
            var encString = CurrentEncoding.GetString(CurrentEncoding.GetBytes(str));
            var sb = new StringBuilder(encString.Length);
            foreach (char c in encString)
            {
                // Printable characters are always kept. Of the control characters, only '\n' and
                // '\r' survive, and only when isRemoveNewLine is false; tabs are always removed.
                if (!char.IsControl(c))
                {
                    sb.Append(c);
                }
                else if (!isRemoveNewLine)
                {
                    if (c == '\n' || c == '\r')
                    {
                        sb.Append(c);
                    }

                }
            }
            // For example, "A\tB\nC" gives "AB\nC" with isRemoveNewLine false and "ABC" with the
            // default true.
            return sb.ToString();
        }
    }
}
