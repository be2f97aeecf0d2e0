/*
 * Defines the request models for each document the caller can ask for: deposit or withdrawal,
 * sale, rollback, money back, X report, shift close, Z-report copy and cheque copy. The cheque
 * requests inherit cashier, currency and before/after comments from BaseDocReqInfo, while the
 * report and copy requests declare their own fields. Every request can carry ESC/POS header and
 * footer lines, and amounts here are decimal, unlike the string amounts of the wire DTOs.
 */
using System.Collections.Generic;
using MidaRex.Enum;

namespace MidaRex.Model.Request
{
	/// <summary>
	/// Общее для документов: кассир, валюта, комментарии до и после
	/// </summary>
	public abstract class BaseDocReqInfo
	{
		public string Cashier { get; set; }
		public CurrencyType? Currency { get; set; }
		/// <summary>
		/// The comment lists have no initializer, so they stay null until assigned; readers must
		/// handle null as well as an empty list.
		/// </summary>
		public List<CommentReqInfo> BeforeComments { get; set; }
		public List<CommentReqInfo> AfterComments { get; set; }
	}

	/// <summary>
	/// Чек внесения/изъятия
	/// </summary>
	public class NewDWSumReqInfo : BaseDocReqInfo
	{
		// Уникальный номер чека
		public string Unc { get; set; }
		/// <summary>
		/// One decimal sum serves both deposits and withdrawals; the class has no field that tells
		/// the two apart.
		/// </summary>
		public decimal Sum { get; set; }
		public List<LineReqInfo> HeadersEscPos { get; set; }
		public List<LineReqInfo> FooterEscPos { get; set; }
	}

	/// <summary>
	/// Чек продажи
	/// </summary>
	public class NewSaleReqInfo : BaseDocReqInfo
	{
		public string Unc { get; set; }
		public List<ReceiptItemReqInfo> Items { get; set; }
		public List<ReceiptPaymentReqInfo> Payments { get; set; }
		/// <summary>
		/// Cheque-level discount and markup are plain decimals that default to 0, separate from the
		/// nullable per-item Discount and Markup.
		/// </summary>
		public decimal ChequeDiscountSum { get; set; }
		public decimal ChequeMarkupSum { get; set; }
		public uint? TpTaxMarkup { get; set; }
		/// <summary>
		/// Defaults to PrintType.Print, so a sale is printed unless the caller picks another
		/// PrintType; the report and copy requests below use the same default.
		/// </summary>
		public PrintType PrintType { get; set; } = PrintType.Print;
		public List<LineReqInfo> HeadersEscPos { get; set; }
		public List<LineReqInfo> FooterEscPos { get; set; }
	}

	/// <summary>
	/// Чек аннулирования
	/// </summary>
	public class NewRollbackReqInfo : BaseDocReqInfo
	{
		/// <summary>
		/// Beyond the shared fields, a rollback request carries only Unc and the ESC/POS lines,
		/// with no items or payments.
		/// </summary>
		public string Unc { get; set; }
		public List<LineReqInfo> HeadersEscPos { get; set; }
		public List<LineReqInfo> FooterEscPos { get; set; }
	}

	/// <summary>
	/// Чек возврата средств
	/// </summary>
	public class NewMoneyBackReqInfo : BaseDocReqInfo
	{
		public string Unc { get; set; }
		public List<ReceiptItemReqInfo> Items { get; set; }
		public List<ReceiptPaymentReqInfo> Payments { get; set; }
		public List<LineReqInfo> HeadersEscPos { get; set; }
		public List<LineReqInfo> FooterEscPos { get; set; }
	}

	public class ReceiptItemReqInfo
	{
		public string Id { get; set; }
		public string Name { get; set; }
		/// <summary>
		/// CodeType and Code hold a single code, while ScanCode maps each ScanCodeType to its own
		/// value; ItemDto instead sends one dictionary keyed by CodeType.
		/// </summary>
		public CodeType CodeType { get; set; }
		public string Code { get; set; }
		public Dictionary<ScanCodeType, string> ScanCode { get; set; }
		public decimal Price { get; set; }
		public decimal Quantity { get; set; }
		/// <summary>
		/// Nullable per item, so an unset discount or markup can be told apart from 0.
		/// </summary>
		public decimal? Discount { get; set; }
		public decimal? Markup { get; set; }
		public TaxRateType? TaxRate { get; set; }
		/// <summary>
		/// SectionId and SectionName sit side by side here, while ItemDto nests them in an
		/// ItemSectionDto whose code is not nullable.
		/// </summary>
		public uint? SectionId { get; set; }
		public string SectionName { get; set; }
	}

	public class ReceiptPaymentReqInfo
	{
		public PaymentType PaymentType { get; set; }
		public string Name { get; set; }
		public decimal Value { get; set; }
		public string Ref { get; set; }
	}

	/// <summary>
	/// X-отчёт
	/// </summary>
	public class XReportReqInfo
	{
		/// <summary>
		/// Unlike CloseShiftReqInfo, the X-report request has no cashier.
		/// </summary>
		public PrintType PrintType { get; set; } = PrintType.Print;
		public List<CommentReqInfo> BeforeComments { get; set; }
		public List<CommentReqInfo> AfterComments { get; set; }
		public List<LineReqInfo> HeadersEscPos { get; set; }
		public List<LineReqInfo> FooterEscPos { get; set; }
	}

	/// <summary>
	/// Закрытие смены (Z-отчёт)
	/// </summary>
	public class CloseShiftReqInfo
	{
		public string Cashier { get; set; }
		public PrintType PrintType { get; set; } = PrintType.Print;
		public List<CommentReqInfo> BeforeComments { get; set; }
		public List<CommentReqInfo> AfterComments { get; set; }
		public List<LineReqInfo> HeadersEscPos { get; set; }
		public List<LineReqInfo> FooterEscPos { get; set; }
	}

	/// <summary>
	/// Копия Z-отчёта
	/// </summary>
	public class ZReportCopyReqInfo
	{
		/// <summary>
		/// ushort, the same range as ReportRespInfo.Number.
		/// </summary>
		public ushort Number { get; set; }
		public PrintType PrintType { get; set; } = PrintType.Print;
		public List<LineReqInfo> HeadersEscPos { get; set; }
		public List<LineReqInfo> FooterEscPos { get; set; }
	}

	/// <summary>
	/// Копия чека
	/// </summary>
	public class CopyReceiptReqInfo
	{
		public string Unc { get; set; }
		/// <summary>
		/// A cheque can be identified by Unc or by ReceiptNumber with an optional ShiftNumber;
		/// nothing in this class requires one or the other.
		/// </summary>
		public uint ReceiptNumber { get; set; }
		public ushort? ShiftNumber { get; set; }
		public PrintType PrintType { get; set; } = PrintType.Print;
		public List<LineReqInfo> HeadersEscPos { get; set; }
		public List<LineReqInfo> FooterEscPos { get; set; }
	}
}
