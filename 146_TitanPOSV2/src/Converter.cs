/*
 * Translates between the device's wire DTOs and the application's model objects in both
 * directions: response DTOs become PksInfo, ShiftInfo, CheckInfo and RollbackInfo, and request
 * models become check, cancellation, header, print-text and orders DTOs. Every method is a static
 * Convert overload, chosen by argument type. Text items are rendered by the Comment overload,
 * which reads the static LineLength, the only shared state. LineLength must therefore be set
 * before any text is built. The header, footer and print-text builders feed their items through
 * Convert and join the results with newlines.
 */
namespace TitanPOS_V2
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Model;
    using Newtonsoft.Json;

    using Dto.Request;
    using Dto.Response;

    public class Converter
    {
        /// <summary>
        /// Target print width in characters, shared by every Comment conversion. At its default of
        /// 0 no padding is ever added, because each alignment branch pads only when the width
        /// exceeds the content length; Join then always puts a single separator between its two
        /// parts.
        /// </summary>
        public static int LineLength { get; set; }

        /// <summary>
        /// Copies every field one to one; only SkoType and CashInAll need more than a plain
        /// assignment. A null dto or a null CashInAll throws before anything is built.
        /// </summary>
        public static PksInfo Convert(InfoRespDto dto)
        {
            SkoType skoType;
            // Only STEND maps to STEND; any other incoming value falls to PROD.
            switch (dto.SkoType)
            {
                case  Dto.Enum.SkoType.STEND:
                    skoType = SkoType.STEND;
                    break;
                default:
                    skoType = SkoType.PROD;
                    break;
            }

            // The dictionary is rebuilt entry by entry, so the model holds its own instance; Add
            // throws ArgumentException if a key repeats.
            var cashInAll = new Dictionary<string, decimal>();
            foreach (var val in dto.CashInAll)
            {
                cashInAll.Add(val.Key, val.Value);
            }
            return new PksInfo
            {
                BlockedText = dto.BlockedText,
                Cashier = dto.Cashier,
                CertExpDate = dto.CertExpDate,
                DocNumber = dto.DocNumber,
                DocsCount = dto.DocsCount,
                DocumentMaxLength = dto.DocumentMaxLength,
                DocumentsSenderStatus = dto.DocumentsSenderStatus,
                ElCheckDefaultUrl = dto.ElCheckDefaultUrl,
                FirstDocNumber = dto.FirstDocNumber,
                IsBlocked = dto.IsBlocked,
                Mark = dto.Mark,
                Model = dto.Model,
                OldestDocumentAge = dto.OldestDocumentAge,
                OrganizationName = dto.OrganizationName,
                RegisterId = dto.RegisterId,
                ReportNumber = dto.ReportNumber,
                RevocationServiceStatus = dto.RevocationServiceStatus,
                Serial = dto.Serial,
                ShiftOpened = dto.ShiftOpened,
                SkoMemAvailPrc = dto.SkoMemAvailPrc,
                TotalSum = dto.TotalSum,
                Unp = dto.Unp,
                Version = dto.Version,
                SkoType = skoType,
                CashInAll = cashInAll
            };
        }

        /// <summary>
        /// Builds a ShiftInfo from a shift report. The two top-level sum maps are copied first.
        /// Each entry in dto.Counters then becomes one ShiftCounter, in the same order, with its
        /// department maps and four payment lists copied the same way.
        /// </summary>
        public static ShiftInfo Convert(CloseShiftRespDto dto)
        {
            var cashInAll = new Dictionary<string, decimal>();
            var cumulativeTotals = new Dictionary<string, decimal>();
            var counters = new List<ShiftCounter>();
            foreach (var val in dto.CashInAll)
            {
                cashInAll.Add(val.Key, val.Value);
            }
            foreach (var val in dto.CumulativeTotals)
            {
                cumulativeTotals.Add(val.Key, val.Value);
            }
            foreach (var count in dto.Counters)
            {
                // These collections are created fresh for each counter, so no two ShiftCounter
                // objects share a map or list.
                var departmentsTotals = new Dictionary<string, decimal>();
                var departmentsRefunds = new Dictionary<string, decimal>();
                var auxTotals = new List<PaymentCounter>();
                var auxTotalsCheck = new List<PaymentCounter>();
                var auxTotalsRefund = new List<PaymentCounter>();
                var auxTotalsRollback = new List<PaymentCounter>();
                foreach (var val in count.DepartmentsTotals)
                {
                    departmentsTotals.Add(val.Key, val.Value);
                }
                foreach (var val in count.DepartmentsRefunds)
                {
                    departmentsRefunds.Add(val.Key, val.Value);
                }
                foreach (var val in count.AuxTotals)
                {
                    // The int-to-PaymentType cast does not validate, so a code with no matching
                    // enum member passes through as its raw number; the three loops below behave
                    // the same.
                    auxTotals.Add(new PaymentCounter { Name = val.Name, Sum = val.Sum,  Type = (PaymentType)val.Type });
                }
                foreach (var val in count.AuxTotalsCheck)
                {
                    auxTotalsCheck.Add(new PaymentCounter { Name = val.Name, Sum = val.Sum, Type = (PaymentType)val.Type });
                }
                foreach (var val in count.AuxTotalsRefund)
                {
                    auxTotalsRefund.Add(new PaymentCounter { Name = val.Name, Sum = val.Sum, Type = (PaymentType)val.Type });
                }
                foreach (var val in count.AuxTotalsRollback)
                {
                    auxTotalsRollback.Add(new PaymentCounter { Name = val.Name, Sum = val.Sum, Type = (PaymentType)val.Type });
                }

                counters.Add(new ShiftCounter
                {
                    AdvanceSum = count.AdvanceSum,
                    CancelCount = count.CancelCount,
                    CancelSum = count.CancelSum,
                    CorrectionCount = count.CorrectionCount,
                    CorrectionSum = count.CorrectionSum,
                    CurrencyIndex = count.CurrencyIndex,
                    CurrencyName = count.CurrencyName,
                    DepositCount = count.DepositCount,
                    DepositSum = count.DepositSum,
                    DiscountSum = count.DiscountSum,
                    IssuingCashCount = count.IssuingCashCount,
                    IssuingCashSum = count.IssuingCashSum,
                    MarkSiMoneyBackCount = count.MarkSiMoneyBackCount,
                    MarkSiRollbackCount = count.MarkSiRollbackCount,
                    MarkSiSaleCount = count.MarkSiSaleCount,
                    MarkSiSaleSum = count.MarkSiSaleSum,
                    MarkUkzMoneyBackCount = count.MarkUkzMoneyBackCount,
                    MarkUkzRollbackCount = count.MarkUkzRollbackCount,
                    MarkUkzSaleCount = count.MarkUkzSaleCount,
                    MarkUkzSaleSum = count.MarkUkzSaleSum,
                    MoneyBackCount = count.MoneyBackCount,
                    MoneyBackSum = count.MoneyBackSum,
                    OrdersCancelCount = count.OrdersCancelCount,
                    OrdersCancelSum = count.OrdersCancelSum,
                    OrdersClosedCount = count.OrdersClosedCount,
                    OrdersClosedSum = count.OrdersClosedSum,
                    OrdersCorrectionCount = count.OrdersCorrectionCount,
                    OrdersCorrectionSum = count.OrdersCorrectionSum,
                    OrdersCount = count.OrdersCount,
                    OrdersMovedCount = count.OrdersMovedCount,
                    OrdersMovedSum = count.OrdersMovedSum,
                    OrdersSum = count.OrdersSum,
                    RollbackCount = count.RollbackCount,
                    RollbackSum = count.RollbackSum,
                    SaleCashlessSum = count.SaleCashlessSum,
                    SaleCashSum = count.SaleCashSum,
                    SaleCount = count.SaleCount,
                    SaleSum = count.SaleSum,
                    SaleOtherSum = count.SaleOtherSum,
                    ThirdPartyCancelCount = count.ThirdPartyCancelCount,
                    ThirdPartyCancelSum = count.ThirdPartyCancelSum,
                    ThirdPartyCount = count.ThirdPartyCount,
                    ThirdPartySum = count.ThirdPartySum,
                    WithdrawCount = count.WithdrawCount,
                    WithdrawSum = count.WithdrawSum,
                    DepartmentsTotals = departmentsTotals,
                    DepartmentsRefunds = departmentsRefunds,
                    AuxTotals = auxTotals,
                    AuxTotalsCheck = auxTotalsCheck,
                    AuxTotalsRefund = auxTotalsRefund,
                    AuxTotalsRollback = auxTotalsRollback
                });
            }
            return new ShiftInfo
            {
                Cashier = dto.Cashier,
                CurrCount = dto.CurrCount,
                DocDate = dto.DocDate,
                DocNumber = dto.DocNumber,
                FirstSaleNumber = dto.FirstSaleNumber,
                IsZReport = dto.IsZReport,
                LastSaleNumber = dto.LastSaleNumber,
                RnSkko = dto.RnSkko,
                SalesCount = dto.SalesCount,
                ShiftOpenDate = dto.ShiftOpenDate,
                ShiftOpened = dto.ShiftOpened,
                Uid = dto.Uid,
                Unp = dto.Unp,
                CashInAll = cashInAll,
                CumulativeTotals = cumulativeTotals,
                Counters = counters
            };
        }

        /// <summary>
        /// Only a CheckRespDto carries an electronic-check URL. Any other FiscalOperationRespDto,
        /// or a null URL, yields an empty string rather than null. Position is stored as RecTime.
        /// </summary>
        public static CheckInfo Convert(FiscalOperationRespDto dto)
        {
            string elCheckUrl = string.Empty;
            if(dto is CheckRespDto crd)
            {
                elCheckUrl = crd?.ElCheckUrl ?? string.Empty;
            }
            return new CheckInfo
            {
                Number = dto.Number,
                RecTime = dto.Position,
                Uid = dto.Uid,
                ElCheckUrl = elCheckUrl
            };
        }

        /// <summary>
        /// ElCheckUrl is not set here, so it keeps whatever default CheckInfo gives it, unlike the
        /// fiscal-operation overload, which always fills it.
        /// </summary>
        public static CheckInfo Convert(GetDocumentRespDto dto)
        {
            return new CheckInfo
            {
                Uid = dto.Uid,
                Number = dto.Number,
                RecTime = dto.Position
            };
        }

        public static RollbackInfo Convert(RollbackRespDto dto)
        {
            // A null URL becomes an empty string, matching the fiscal-operation overload.
            string elCheckUrl = dto.ElCheckUrl ?? string.Empty;
            
            return new RollbackInfo
            {
                Number = dto.Number,
                RecTime = dto.Position,
                Uid = dto.Uid,
                ElCheckUrl = elCheckUrl,
                CanceledDocNumber = dto.CanceledDocNumber
            };
        }


        /// <summary>
        /// Builds the check request. Lines and Payments are enumerated without null checks, so both
        /// must be non-null. Corrections may be null, in which case an empty list is sent. The
        /// discount and surcharge totals add each line's value to the check-level value, with null
        /// counted as 0.
        /// </summary>
        public static CheckReqDto Convert(CheckModel model)
        {
            decimal discountSum = 0;
            decimal surchargeSum = 0;
            
            var Lines = new List<LineCheckReqDto>();
            var Corrections = new List<LineCheckReqDto>();
            var Payments = new List<PaymentCheckReqDto>();
            // When Unc is set, the header starts with a labelled line holding it. Otherwise the
            // header starts as null and stays null unless model.Header is given.
            string Header = string.IsNullOrEmpty(model.Unc) ? null : ("УНЧ: " + model.Unc + "\n");
            string Footer = null;

            foreach (var line in model.Lines)
            {
                // MarkSi and MarkUkz are sent as Base64 of their UTF-8 bytes; null or empty marks
                // become null. The barcode type and the payment type go over as their integer enum
                // values.
                Lines.Add(new LineCheckReqDto
                {
                    Department = line.Department,
                    DiscountLabel = line.DiscountLabel,
                    DiscountSum = line.DiscountSum,
                    Goods = new GoodsLineCheckReqDto
                    {
                        Name = line.Name,
                        Barcode = line.Barcode,
                        CodeType = (int)line.CodeType
                    },
                    HideCodes = line.HideCodes,
                    MarkSi = (string.IsNullOrEmpty(line.MarkSi)) ? null : System.Convert.ToBase64String(Encoding.UTF8.GetBytes(line.MarkSi)),
                    MarkUkz = (string.IsNullOrEmpty(line.MarkUkz)) ? null : System.Convert.ToBase64String(Encoding.UTF8.GetBytes(line.MarkUkz)),
                    Price = line.Price,
                    Quantity = line.Quantity,                    
                    SurchargeLabel = line.SurchargeLabel,
                    SurchargeSum = line.SurchargeSum,
                    TaxNumber = line.TaxNumber,
                    TotalSum = line.TotalSum
                });
                // Example: line discounts 1.50, null and 0.25 sum to 1.75 here; with a
                // model.DiscountSum of 0.25, the request carries 2.00.
                discountSum += line.DiscountSum ?? 0;
                surchargeSum += line.SurchargeSum ?? 0;
            }

            // Correction lines are mapped exactly like sales lines but are not added to the
            // discount or surcharge totals.
            if(model.Corrections != null)
            {
                foreach (var line in model.Corrections)
                {
                    Corrections.Add(new LineCheckReqDto
                    {
                        Department = line.Department,
                        DiscountLabel = line.DiscountLabel,
                        DiscountSum = line.DiscountSum,
                        Goods = new GoodsLineCheckReqDto
                        {
                            Name = line.Name,
                            Barcode = line.Barcode,
                            CodeType = (int)line.CodeType
                        },
                        HideCodes = line.HideCodes,
                        MarkSi = (string.IsNullOrEmpty(line.MarkSi)) ? null : System.Convert.ToBase64String(Encoding.UTF8.GetBytes(line.MarkSi)),
                        MarkUkz = (string.IsNullOrEmpty(line.MarkUkz)) ? null : System.Convert.ToBase64String(Encoding.UTF8.GetBytes(line.MarkUkz)),
                        Price = line.Price,
                        Quantity = line.Quantity,
                        SurchargeLabel = line.SurchargeLabel,
                        SurchargeSum = line.SurchargeSum,
                        TaxNumber = line.TaxNumber,
                        TotalSum = line.TotalSum
                    });                    
                }
            }

            foreach (var item in model.Payments)
            {
                Payments.Add(new PaymentCheckReqDto
                {
                    Description = item.Description,
                    Sum = item.Sum,
                    TypeFlag = (int)item.Type
                });
            }

            // If model.Header is given, any Unc line stays first and each header item follows it,
            // each one ending in a newline. An empty list still turns a null header into an empty
            // string.
            if (model.Header != null)
            {
                Header = Header ?? string.Empty;
                foreach (var it in model.Header)
                {
                    Header += Convert(it) + "\n";
                }
            }
            // Footer is null when model.Footer is null and an empty string when it is an empty
            // list, so the two cases reach the request differently.
            if(model.Footer != null)
            {
                Footer = string.Empty;
                foreach (var it in model.Footer)
                {
                    Footer += Convert(it) + "\n";
                }
            }

            // Check-level adjustments are added after the line sums. A total of exactly 0 is sent
            // as null, so amounts that cancel out also produce null: a line surcharge of 2 with a
            // model surcharge of -2 gives null.
            discountSum += model.DiscountSum ?? 0;
            surchargeSum += model.SurchargeSum ?? 0;

            return new CheckReqDto()
            {
                UnpThirdParty = model.UnpThirdParty,
                NoPrint = model.NoPrint,
                ElCheckPrintCloudUrl = model.ElCheckPrintCloudUrl,
                SurchargeSum = (surchargeSum == 0) ? (decimal?)null : surchargeSum,
                DiscountSum = (discountSum == 0) ? (decimal?)null : discountSum,
                TotalSum = model.TotalSum,
                Lines = Lines,
                Corrections = Corrections,
                Payments = Payments,
                Footer = Footer,
                Header = Header
            };            
        }

        /// <summary>
        /// Only the three totals are copied; model.TotalSum goes out as Sum.
        /// </summary>
        public static CancellationReqDto Convert(CancellationModel model)
        {
            return new CancellationReqDto
            {
                Sum = model.TotalSum,
                CorrectionsCount = model.CorrectionsCount,
                CorrectionsSum = model.CorrectionsSum
            };
        }

        /// <summary>
        /// Each of the three sections is built the same way: null stays null, an empty list becomes
        /// an empty string, and otherwise every item is converted and followed by a newline,
        /// including the last.
        /// </summary>
        public static SetTextHeadersReqDto Convert(HeadersModel model)
        {
            string footer = null;
            string header = null;
            string orgName = null;

            if(model.Footer != null)
            {
                footer = string.Empty;
                foreach(var it in model.Footer)
                {
                    footer += Convert(it) + "\n";
                }
            }
            if(model.Header != null)
            {
                header = string.Empty;
                foreach(var it in model.Header)
                {
                    header += Convert(it) + "\n";
                }
            }
            if(model.OrganizationName != null)
            {
                orgName = string.Empty;
                foreach (var it in model.OrganizationName)
                {
                    orgName += Convert(it) + "\n";
                }
            }

            return new SetTextHeadersReqDto
            {
                Footer = footer,
                Header = header,
                OrganizationName = orgName
            };
        }

        /// <summary>
        /// Renders one text item as a device string. A barcode becomes a bracketed tag holding the
        /// content and a type number (Ean13 1, Code128 2, Code39 3, Qr 4); any other BarcodeType
        /// leaves the raw content. Plain text is aligned to LineLength and then given an optional
        /// size prefix. Alignments other than Center, Right and Join, and text at least as wide as
        /// the line, are left unpadded.
        /// </summary>
        public static string Convert(Comment c)
        {
            string result = c.Content;
            if (c.Type == ContentType.Barcode)
            {
                switch (c.BarcodeType)
                {
                    case BarcodeType.Ean13:
                        result = "[@BC=" + c.Content + ",1=BC@]";
                        break;
                    case BarcodeType.Code39:
                        result = "[@BC=" + c.Content + ",3=BC@]";
                        break;
                    case BarcodeType.Qr:
                        result = "[@BC=" + c.Content + ",4=BC@]";
                        break;
                    case BarcodeType.Code128:
                        result = "[@BC=" + c.Content + ",2=BC@]";
                        break;
                }
            }
            else
            {
                int length = LineLength;
                // Double-width text fits half as many characters, so the width is halved with
                // integer division: 33 becomes 16.
                if (c.Dw) length /= 2;
                switch (c.Align)
                {
                    case AlignType.Center:
                        if (length > c.Content.Length)
                        {
                            // A null Separator pads with spaces; the Right and Join branches use
                            // the same default.
                            char k = c.Separator ?? ' ';
                            // Any odd leftover goes to the right. Example: width 16 and content
                            // "TOTAL" (5 characters) give left = 11 / 2 = 5 and right = 16 - 5 - 5
                            // = 6.
                            int left = (length - c.Content.Length) / 2;
                            int right = (length - left - c.Content.Length);
                            string lft = String.Empty;
                            if (left > 0) lft = new string(k, left);
                            result = lft + result;
                            if (right > 0) result = result + new string(k, right);
                        }
                        break;
                    case AlignType.Right:
                        if (length > c.Content.Length)
                        {
                            char l = c.Separator ?? ' ';
                            // Example: width 16 and a 5-character content give 11 fill characters
                            // before it.
                            result = new string(l, length - c.Content.Length) + result;
                        }
                        break;
                    case AlignType.Join:
                        {
                            char m = c.Separator ?? ' ';
                            // Join needs a non-null Line2, since its Length is read. The +1 keeps
                            // room for at least one separator. If both parts plus one separator do
                            // not fit, they are joined by a single separator and the line runs
                            // past the width.
                            if ((c.Content.Length + c.Line2.Length + 1) >= length)
                            {
                                result = c.Content + m + c.Line2;
                            }
                            else
                            {
                                // Example: width 32, Content "Sum" (3 characters) and Line2
                                // "10.00" (5 characters) give 32 - 3 - 5 = 24 fill characters, so
                                // Line2 ends exactly at the width.
                                result = c.Content + new string(m, length - c.Content.Length - c.Line2.Length) + c.Line2;
                            }

                        }
                        break;
                }

                // The size tag goes in front of the already padded text, so it does not count
                // toward the width. The combined-flag case is checked first, so text that is both
                // wide and tall gets one tag instead of two.
                if (c.Dw && c.Dh)
                {
                    result = "[@AT=wh=AT@]" + result;
                }
                else if (c.Dw)
                {
                    result = "[@AT=w=AT@]" + result;
                }
                else if (c.Dh)
                {
                    result = "[@AT=h=AT@]" + result;
                }
            }
            return result;
        }

        /// <summary>
        /// A null list leaves Text as the new DTO set it. Otherwise the items are joined with a
        /// newline between them and no trailing newline. The separator is added only once Text is
        /// non-empty, so leading items that render as empty strings add nothing and produce no
        /// blank lines.
        /// </summary>
        public static PrintTextReqDto Convert(List<Comment> comments)
        {
            PrintTextReqDto dto = new PrintTextReqDto();
            if (comments != null)
            {
                if(string.IsNullOrEmpty(dto.Text))
                {
                    dto.Text = string.Empty;
                }
                foreach(var c in comments)
                {
                    if (!string.IsNullOrEmpty(dto.Text))
                    {
                        dto.Text += "\n";
                    }
                    dto.Text += Convert(c);
                }
            }
            return dto;
        }

        /// <summary>
        /// A direct field-by-field copy of the orders settings, with no checks.
        /// </summary>
        public static SetOrdersReqDto Convert(SetOrdersModel model)
        {
            return new SetOrdersReqDto
            {
                Enabled = model.Enabled,
                OrdersCancelCount = model.OrdersCancelCount,
                OrdersCancelSum = model.OrdersCancelSum,
                OrdersClosedCount = model.OrdersClosedCount,
                OrdersClosedSum = model.OrdersClosedSum,
                OrdersCorrectionCount = model.OrdersCorrectionCount,
                OrdersCorrectionSum = model.OrdersCorrectionSum,
                OrdersCount = model.OrdersCount,
                OrdersMovedCount = model.OrdersMovedCount,
                OrdersMovedSum = model.OrdersMovedSum,
                OrdersSum = model.OrdersSum
            };
        }
    }
}
