/*
 * Request models that callers fill for VelleRelService. Receipt types derive from BaseDocReqInfo,
 * whose PrintType, HeadersEscPos and FooterEscPos drive SendReceipt. Shift, report, copy and order
 * requests are standalone classes that carry their own PrintType where printing is optional.
 * Amounts are decimals here and are passed to Converter before sending. PrintType defaults to
 * Print wherever it appears, so a request prints unless the caller opts out.
 */
using System.Collections.Generic;
using JalveVik.Model.Enum;

namespace JalveVik.Model.Request
{
    /// <summary>
    /// Общее для документов: кассир, валюта, комментарии до и после
    /// </summary>
    public abstract class BaseDocReqInfo
    {
        // Уникальный номер документа на кассе
        public string Unc { get; set; }
        public string Cashier { get; set; }
        public CurrencyType? Currency { get; set; }
        /// <summary>
        /// With NotPrint, GetPrinterHeader sends printer.dummy instead of the printer address and
        /// prefix, and SendReceipt then skips the footer and the paper cut.
        /// </summary>
        public PrintType PrintType { get; set; } = PrintType.Print;
        public List<CommentReqInfo> BeforeComments { get; set; }
        public List<CommentReqInfo> AfterComments { get; set; }
        /// <summary>
        /// HeadersEscPos lines are appended after the compression commands and logo inside the
        /// printer.prefix header. FooterEscPos lines are sent after the document, followed by the
        /// blank lines and the cut.
        /// </summary>
        public List<LineEscPosReqInfo> HeadersEscPos { get; set; }
        public List<LineEscPosReqInfo> FooterEscPos { get; set; }
    }

    /// <summary>
    /// Чек внесения/изъятия/выдачи клиенту
    /// </summary>
    public class NewDWSumReqInfo : BaseDocReqInfo
    {
        /// <summary>
        /// CloseShift fills this from the cash reported per currency, and only for amounts above
        /// zero.
        /// </summary>
        public decimal Sum { get; set; }
    }

    /// <summary>
    /// Чек продажи
    /// </summary>
    public class NewSaleReqInfo : BaseDocReqInfo
    {
        // Печать чека со ссылкой (QR) на него
        public bool IsPrintQr { get; set; }
        public List<ReceiptItemReqInfo> Items { get; set; }
        public List<ReceiptPaymentReqInfo> Payments { get; set; }
        public List<ReceiptChangeReqInfo> Changes { get; set; }
        public decimal ChequeDiscountSum { get; set; }
        public decimal ChequeMarkupSum { get; set; }
        public uint? TpTaxMarkup { get; set; }
        public List<string> Emails { get; set; }
        public ReceiptDfsReqInfo Dfs { get; set; }
    }

    /// <summary>
    /// Чек аннулирования
    /// </summary>
    public class NewRollbackReqInfo : BaseDocReqInfo
    {
        // Номер аннулируемого чека
        public uint TargetNum { get; set; }
    }

    /// <summary>
    /// Чек возврата средств
    /// </summary>
    public class NewMoneyBackReqInfo : BaseDocReqInfo
    {
        public List<ReceiptItemReqInfo> Items { get; set; }
        public List<ReceiptPaymentReqInfo> Payments { get; set; }
    }

    /// <summary>
    /// Item as the caller sees it. Price and quantity are decimals, while discount, markup, tax
    /// rate and section id are nullable, so an absent value differs from zero.
    /// </summary>
    public class ReceiptItemReqInfo
    {
        public string Id { get; set; }
        public string DfsCode { get; set; }
        public string Name { get; set; }
        public CodeItemType CodeType { get; set; }
        public string Code { get; set; }
        public Dictionary<ScanCodeItemType, string> ScanCode { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal? Discount { get; set; }
        public decimal? Markup { get; set; }
        public TaxRateType? TaxRate { get; set; }
        public uint? SectionId { get; set; }
        public string SectionName { get; set; }
    }

    /// <summary>
    /// One payment; its currency is optional, unlike in ReceiptChangeReqInfo, where it is required.
    /// </summary>
    public class ReceiptPaymentReqInfo
    {
        public PaymentType PaymentType { get; set; }
        public string Name { get; set; }
        public decimal Value { get; set; }
        public string Ref { get; set; }
        public CurrencyType? Currency { get; set; }
    }

    /// <summary>
    /// Сдача в валюте
    /// </summary>
    public class ReceiptChangeReqInfo
    {
        public decimal Sum { get; set; }
        public CurrencyType Currency { get; set; }
    }

    /// <summary>
    /// Данные беспошлинной торговли
    /// </summary>
    public class ReceiptDfsReqInfo
    {
        public string Customer { get; set; }
        public string DocNumber { get; set; }
        // Номер рейса или поезда
        public string FlightNumber { get; set; }
    }

    /// <summary>
    /// Unlike the document requests, GetXReport accepts this object being null and then prints with
    /// the defaults.
    /// </summary>
    public class XReportReqInfo
    {
        public PrintType PrintType { get; set; } = PrintType.Print;
        public List<CommentReqInfo> BeforeComments { get; set; }
        public List<CommentReqInfo> AfterComments { get; set; }
    }

    /// <summary>
    /// CloseShift needs a non-null instance. Its Cashier and PrintType are also copied into the
    /// withdraw cheques created for cash left in the till.
    /// </summary>
    public class CloseShiftReqInfo
    {
        public string Cashier { get; set; }
        public PrintType PrintType { get; set; } = PrintType.Print;
        public List<CommentReqInfo> BeforeComments { get; set; }
        public List<CommentReqInfo> AfterComments { get; set; }
    }

    /// <summary>
    /// GetZReportCopy puts HeadersEscPos into the print prefix. Since there is no footer list here,
    /// the copy always ends with the default blank lines and cut.
    /// </summary>
    public class ZReportCopyReqInfo
    {
        public ushort Number { get; set; }
        public PrintType PrintType { get; set; } = PrintType.Print;
        public List<LineEscPosReqInfo> HeadersEscPos { get; set; }
    }

    /// <summary>
    /// Копия чека по номеру (и смене)
    /// </summary>
    public class CopyRecReqInfo
    {
        public uint ReceiptNumber { get; set; }
        /// <summary>
        /// Nullable, so a copy can be requested by receipt number alone.
        /// </summary>
        public ushort? ShiftNumber { get; set; }
        public PrintType PrintType { get; set; } = PrintType.Print;
    }

    /// <summary>
    /// OpenShift passes the whole object to Converter only when Type is Dfs. Any other type, or a
    /// null request, sends just the mode derived from Type.
    /// </summary>
    public class OpenShiftReqInfo
    {
        public OpenShiftType? Type { get; set; }
        // Курсы валют для мультивалютной смены
        public Dictionary<CurrencyType, RateReqInfo> Rates { get; set; }
    }

    /// <summary>
    /// Курс валюты: Sum за Per единиц
    /// </summary>
    public class RateReqInfo
    {
        public decimal Sum { get; set; }
        public int Per { get; set; }
    }

    /// <summary>
    /// Заказ ресторана
    /// </summary>
    public class NewOrderReqInfo
    {
        /// <summary>
        /// Table, place, discount and markup are nullable, matching the optional fields of the
        /// order DTO.
        /// </summary>
        public string OrderId { get; set; }
        public string Cashier { get; set; }
        public uint? Table { get; set; }
        public uint? Place { get; set; }
        public decimal? Discount { get; set; }
        public decimal? Markup { get; set; }
        public ReceiptPaymentReqInfo PrePayment { get; set; }
        public List<ReceiptItemReqInfo> Items { get; set; }
    }

    /// <summary>
    /// Оплата заказа (фискальный чек)
    /// </summary>
    public class PayOrderReqInfo
    {
        // Печать чека со ссылкой (QR) на него
        public bool IsPrintQr { get; set; }
        public string OrderId { get; set; }
        public string Unc { get; set; }
        /// <summary>
        /// PayOrder builds the print headers from PrintType and adds the qr style only when
        /// IsPrintQr is set and printing is on.
        /// </summary>
        public PrintType PrintType { get; set; } = PrintType.Print;
        public List<ReceiptPaymentReqInfo> Payments { get; set; }
        public List<string> Emails { get; set; }
        public List<CommentReqInfo> BeforeComments { get; set; }
        public List<CommentReqInfo> AfterComments { get; set; }
    }

    /// <summary>
    /// Счёт по заказу
    /// </summary>
    public class BillOrderReqInfo
    {
        /// <summary>
        /// There is no PrintType here: BillOrder always sends the print prefix and then the footer
        /// with the paper cut.
        /// </summary>
        public string OrderId { get; set; }
        public List<CommentReqInfo> BeforeComments { get; set; }
        public List<CommentReqInfo> AfterComments { get; set; }
    }
}
