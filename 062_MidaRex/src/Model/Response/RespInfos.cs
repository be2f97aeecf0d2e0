/*
 * Defines the response models handed to the caller: device and token data, shift state, receipt
 * copies, and X/Z report counters. Receipt copies come wrapped in ReceiptRespInfo<TRec>, whose
 * ReceiptType is fixed at construction and whose Receipt is a subclass of BaseReceiptRespInfo
 * holding the shared header and link. Report figures are grouped per currency in dictionaries of
 * counters that hold a count and a sum, some also split by card, cash and other payments. Amounts
 * are decimal, unlike the string amounts of the wire DTOs.
 */
using System;
using System.Collections.Generic;
using MidaRex.Enum;

namespace MidaRex.Model.Response
{
	/// <summary>
	/// Принтер, на котором печатает сервис: имя очереди или USB VID/PID
	/// </summary>
	public class PrinterRespInfo
	{
		public string PrinterName { get; set; }
		public string VendorId { get; set; }
		public string ProductId { get; set; }
	}

	public class TokenRespInfo
	{
		public string Serial { get; set; }
		public uint DeviceId { get; set; }
		public string Organization { get; set; }
		public uint TaxNumber { get; set; }
		/// <summary>
		/// Only the PIN and PUK lengths are held here, never the codes themselves.
		/// </summary>
		public uint PinCodeLength { get; set; }
		public uint PukCodeLength { get; set; }
		public uint OperatorCode { get; set; }
		public string TradePointName { get; set; }
	}

	public class TokenStateRespInfo
	{
		public string LastUid { get; set; }
		public ShiftStateRespInfo ShiftState { get; set; }
	}

	public class ShiftStateRespInfo
	{
		/// <summary>
		/// NextChequeNumber is uint and ShiftNumber is ushort, the same types as number and
		/// shift_number in the cheque header.
		/// </summary>
		public uint NextChequeNumber { get; set; }
		public ushort ShiftNumber { get; set; }
		public DateTime ShiftOpenDate { get; set; }
		/// <summary>
		/// Cash is keyed by currency and held as decimal, while CashInDto carries it as a string
		/// per currency.
		/// </summary>
		public Dictionary<CurrencyType, decimal> CashIn { get; set; }
	}

	public class OldestDocumentRespInfo
	{
		public string Uid { get; set; }
		public DateTime DateTime { get; set; }
	}

	/// <summary>
	/// Same shape as MinMaxReceiptsDto, with both bounds unsigned.
	/// </summary>
	public class MinMaxReceiptsRespInfo
	{
		public uint Min { get; set; }
		public uint Max { get; set; }
	}

	public class BlockReasonsRespInfo
	{
		public int? Code { get; set; }
		public string Message { get; set; }
	}

	/// <summary>
	/// Every field here is nullable or a reference, so any part the reply leaves out stays null.
	/// </summary>
	public class UpdateStatusRespInfo
	{
		public BlockReasonsRespInfo BlockReasons { get; set; }
		public int? ChwMaxValue { get; set; }
		public string CompanyName { get; set; }
		public bool? IsActive { get; set; }
		public int? RegNumber { get; set; }
		public int? TaxNumber { get; set; }
		public string TradeAddr { get; set; }
		public string TradeName { get; set; }
	}

	/// <summary>
	/// Копия чека: его тип и сам чек
	/// </summary>
	public class ReceiptRespInfo<TRec> where TRec : BaseReceiptRespInfo
	{
		/// <summary>
		/// ReceiptType can be set only here, through the constructor, and has a private setter, so
		/// it cannot change later; Receipt is assigned separately and stays null until then.
		/// </summary>
		public ReceiptRespInfo(ReceiptType receiptType)
		{
			ReceiptType = receiptType;
		}

		public ReceiptType ReceiptType { get; private set; }
		public TRec Receipt { get; set; }
	}

	/// <summary>
	/// Общее для зарегистрированных чеков: заголовок и ссылка на чек
	/// </summary>
	public abstract class BaseReceiptRespInfo
	{
		/// <summary>
		/// Header and Link are shared by every receipt subclass below.
		/// </summary>
		public ReceiptHeaderRespInfo Header { get; set; }
		public string Link { get; set; }
	}

	public class ReceiptHeaderRespInfo
	{
		public string Uid { get; set; }
		public string Cashier { get; set; }
		public string CompanyName { get; set; }
		public string TradePointName { get; set; }
		public uint DeviceId { get; set; }
		public string SerialNumber { get; set; }
		public uint Unp { get; set; }
		public CurrencyType? Currency { get; set; }
		public DateTime DateTime { get; set; }
		public uint Number { get; set; }
		public ushort ShiftNumber { get; set; }
		/// <summary>
		/// ReceiptType appears here as well as on ReceiptRespInfo; the two are set independently.
		/// </summary>
		public ReceiptType ReceiptType { get; set; }
	}

	/// <summary>
	/// Deposit, withdraw and client withdraw each carry only a sum, in three distinct classes, so a
	/// receipt's kind can also be told from its type.
	/// </summary>
	public class ReceiptDepositRespInfo : BaseReceiptRespInfo
	{
		public decimal Sum { get; set; }
	}

	public class ReceiptWithdrawRespInfo : BaseReceiptRespInfo
	{
		public decimal Sum { get; set; }
	}

	public class ReceiptClientWithdrawRespInfo : BaseReceiptRespInfo
	{
		public decimal Sum { get; set; }
	}

	public class ReceiptRollbackRespInfo : BaseReceiptRespInfo
	{
		/// <summary>
		/// Rollback amounts are split by payment kind into cash, card and other, while TargetNum is
		/// a signed int.
		/// </summary>
		public decimal CashSum { get; set; }
		public decimal CardSum { get; set; }
		public decimal Other { get; set; }
		// Номер аннулированного чека
		public int TargetNum { get; set; }
	}

	public class ReceiptMoneyBackRespInfo : BaseReceiptRespInfo
	{
		public List<ReceiptItemRespInfo> Items { get; set; }
		public List<ReceiptPaymentRespInfo> Payments { get; set; }
		/// <summary>
		/// The total and its cash, cashless and other parts are stored as separate values.
		/// </summary>
		public decimal Sum { get; set; }
		public decimal CashSum { get; set; }
		public decimal CashlessSum { get; set; }
		public decimal OtherSum { get; set; }
	}

	public class ReceiptSaleRespInfo : BaseReceiptRespInfo
	{
		public List<ReceiptItemRespInfo> Items { get; set; }
		public List<ReceiptPaymentRespInfo> Payments { get; set; }
		/// <summary>
		/// Change is a string, while every other amount in this class is decimal.
		/// </summary>
		public string Change { get; set; }
		public decimal SubTotalSum { get; set; }
		public decimal SubTotalChequeDiscount { get; set; }
		public decimal SubTotalChequeMarkup { get; set; }
		/// <summary>
		/// Maps each tax rate to its decimal amount, alongside the subtotal and the cheque-level
		/// discount and markup.
		/// </summary>
		public Dictionary<TaxRateType, decimal> Taxes { get; set; }
		public decimal TotalSum { get; set; }
		public decimal TotalDiscountSum { get; set; }
		public decimal TotalMarkupSum { get; set; }
	}

	public class ReceiptItemRespInfo
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public decimal Price { get; set; }
		public decimal Quantity { get; set; }
		public decimal? Discount { get; set; }
		public decimal? Markup { get; set; }
		public TaxRateType? TaxRate { get; set; }
		public uint? SectionId { get; set; }
		public string SectionName { get; set; }
		public CodeType CodeType { get; set; }
		public string Code { get; set; }
		public Dictionary<ScanCodeType, string> ScanCode { get; set; }
		/// <summary>
		/// On top of the request-side fields, each item holds its computed values; only SumValue is
		/// non-nullable, so it reads 0 when no value was set.
		/// </summary>
		public decimal? DiscountValue { get; set; }
		public decimal? MarkupValue { get; set; }
		public decimal? RawSumValue { get; set; }
		public decimal SumValue { get; set; }
		public decimal? TaxValue { get; set; }
	}

	public class ReceiptPaymentRespInfo
	{
		public PaymentType PaymentType { get; set; }
		public string Name { get; set; }
		public decimal Value { get; set; }
		public string Ref { get; set; }
	}

	/// <summary>
	/// X/Z-отчёт
	/// </summary>
	public class ReportRespInfo
	{
		public string Uid { get; set; }
		public uint DeviceId { get; set; }
		public uint Unp { get; set; }
		public string CompanyName { get; set; }
		public DateTime OpenDate { get; set; }
		/// <summary>
		/// Nullable, unlike OpenDate, so the same class can describe a report with no close date.
		/// </summary>
		public DateTime? CloseDate { get; set; }
		public ushort Number { get; set; }
		public uint FirstSaleNumber { get; set; }
		public uint LastSaleNumber { get; set; }
		/// <summary>
		/// ushort, so the sales count tops out at 65535.
		/// </summary>
		public ushort SalesCount { get; set; }
		/// <summary>
		/// Counters and total income are both keyed by currency.
		/// </summary>
		public Dictionary<CurrencyType, ReportCurrencyItemRespInfo> CurrencyItems { get; set; }
		public Dictionary<CurrencyType, decimal> TotalIncome { get; set; }
	}

	public class ReportCurrencyItemRespInfo
	{
		/// <summary>
		/// Each operation gets a count-and-sum counter; sales, money backs and rollbacks use the
		/// payment-split counter.
		/// </summary>
		public AdditionalReportCounterRespInfo Additional { get; set; }
		public QtySumCounterRespInfo ClientWithdraws { get; set; }
		public QtySumCounterRespInfo Deposits { get; set; }
		public QtySumCounterRespInfo MarkingSi { get; set; }
		public QtySumCounterRespInfo MarkingUkz { get; set; }
		public PayQtySumCounterRespInfo MoneyBacks { get; set; }
		public PayQtySumCounterRespInfo Rollbacks { get; set; }
		public PayQtySumCounterRespInfo Sales { get; set; }
		public QtySumCounterRespInfo SiRefund { get; set; }
		public QtySumCounterRespInfo SiRollback { get; set; }
		public QtySumCounterRespInfo UkzRefund { get; set; }
		public QtySumCounterRespInfo UkzRollback { get; set; }
		public QtySumCounterRespInfo Withdraws { get; set; }
	}

	public class AdditionalReportCounterRespInfo
	{
		public ThirdPartyAdditionalReportCounterRespInfo ThirdParty { get; set; }
	}

	public class ThirdPartyAdditionalReportCounterRespInfo
	{
		public QtySumCounterRespInfo Rollback { get; set; }
		public QtySumCounterRespInfo Total { get; set; }
	}

	public class QtySumCounterRespInfo
	{
		/// <summary>
		/// Count is ushort, so up to 65535, while Sum is decimal.
		/// </summary>
		public ushort Count { get; set; }
		public decimal Sum { get; set; }
	}

	/// <summary>
	/// Adds card, cash and other amounts to the inherited count and sum; nothing here ties the
	/// parts to Sum.
	/// </summary>
	public class PayQtySumCounterRespInfo : QtySumCounterRespInfo
	{
		public decimal Card { get; set; }
		public decimal Cash { get; set; }
		public decimal Other { get; set; }
	}
}
