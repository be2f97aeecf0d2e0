/*
 * Result models that VelleRelService returns after Converter maps the service replies; they hold
 * data only. Report counters nest as currency, then counter group, then count and sum, and payment
 * counters add a card, cash and other split. Counts use ushort or uint, which bounds them at 65535
 * or about 4.29 billion. Nullable fields keep an absent value distinct from zero.
 */
using System;
using System.Collections.Generic;
using JalveVik.Model.Enum;

namespace JalveVik.Model.Response
{
    /// <summary>
    /// Принтер, на котором печатает сервис: имя очереди или USB VID/PID (десятичные строки)
    /// </summary>
    public class PrinterRespInfo
    {
        /// <summary>
        /// GetPrinters fills only VendorId and ProductId and leaves PrinterName null.
        /// AddPrinterAddress uses the spool name when PrinterName is non-empty and the USB ids
        /// otherwise.
        /// </summary>
        public string PrinterName { get; set; }
        public string VendorId { get; set; }
        public string ProductId { get; set; }
    }

    public class VersionRespInfo
    {
        public string Version { get; set; }
        public string Build { get; set; }
        public string Kind { get; set; }
    }

    /// <summary>
    /// Returned by GetTokenBySerial; ServerConfig nests the organization and trade point data.
    /// </summary>
    public class TokenRespInfo
    {
        public string Serial { get; set; }
        public uint DeviceId { get; set; }
        public string Organization { get; set; }
        public uint TaxNumber { get; set; }
        public uint PinCodeLength { get; set; }
        public uint PukCodeLength { get; set; }
        public uint OperatorCode { get; set; }
        public bool IsConfigured { get; set; }
        public bool IsCompatible { get; set; }
        public string Version { get; set; }
        public ServerConfigRespInfo ServerConfig { get; set; }
    }

    public class ServerConfigRespInfo
    {
        public DateTime? LastUpdate { get; set; }
        public uint ChwMaxValue { get; set; }
        public string Organization { get; set; }
        public TradePointRespInfo TradePoint { get; set; }
    }

    public class TradePointRespInfo
    {
        public string Addres { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// When the service reports no entries, GetCashIn returns a single entry with Sum zero for the
    /// requested currency, so callers always get at least one element.
    /// </summary>
    public class CashInSumRespInfo
    {
        public CurrencyType Currency { get; set; }
        public decimal Sum { get; set; }
    }

    /// <summary>
    /// When the reply has no data, GetTokenState returns a fresh instance with both properties
    /// null, so callers must null-check ShiftState.
    /// </summary>
    public class TokenStateRespInfo
    {
        public string LastUid { get; set; }
        public ShiftStateRespInfo ShiftState { get; set; }
    }

    /// <summary>
    /// NextChequeNumber is a uint and ShiftNumber a ushort, matching the uint receipt and ushort
    /// shift numbers used in CopyRecReqInfo.
    /// </summary>
    public class ShiftStateRespInfo
    {
        public uint NextChequeNumber { get; set; }
        public ushort ShiftNumber { get; set; }
        public DateTime ShiftOpenDate { get; set; }
        public string TradePointInformation { get; set; }
        public string UserData { get; set; }
        public List<CashInSumRespInfo> CashInSum { get; set; }
    }

    public class BlockReasonsRespInfo
    {
        public int? Code { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Every field is nullable, so a missing value stays distinguishable from zero, false or an
    /// empty string.
    /// </summary>
    public class UpdateStatusRespInfo
    {
        public List<BlockReasonsRespInfo> BlockReasons { get; set; }
        public uint? ChwMaxValue { get; set; }
        public string CompanyName { get; set; }
        public bool? IsActive { get; set; }
        public uint? RegNumber { get; set; }
        public uint? TaxNumber { get; set; }
        public string TradeAddr { get; set; }
        public string TradeName { get; set; }
    }

    /// <summary>
    /// Зарегистрированный документ: номер, смена, ссылка, ESC/POS, ошибки сохранения/печати
    /// </summary>
    public class FiscalReceiptRespInfo
    {
        public string Uid { get; set; }
        public DateTime DateTime { get; set; }
        public uint Number { get; set; }
        public ushort ShiftNumber { get; set; }
        public string Link { get; set; }
        public Dictionary<string, string> Errors { get; set; }
        /// <summary>
        /// The ESC/POS output is exposed both as base64 text and as raw bytes.
        /// </summary>
        public string EscPosBase64 { get; set; }
        public byte[] EscPos { get; set; }
    }

    /// <summary>
    /// GetOrders returns a list of these, built by Converter from the orders reply.
    /// </summary>
    public class OrderRespInfo
    {
        public string OrderId { get; set; }
        public decimal Sum { get; set; }
        public uint? BillNumber { get; set; }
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
        public DateTime? CloseDate { get; set; }
        public ushort Number { get; set; }
        public uint FirstSaleNumber { get; set; }
        public uint LastSaleNumber { get; set; }
        /// <summary>
        /// SalesCount holds at most 65535, while FirstSaleNumber and LastSaleNumber are uint.
        /// </summary>
        public ushort SalesCount { get; set; }
        /// <summary>
        /// Both maps are keyed by currency, so each currency appears at most once per report.
        /// </summary>
        public Dictionary<CurrencyType, ReportCurrencyItemRespInfo> CurrencyItems { get; set; }
        public Dictionary<CurrencyType, decimal> TotalIncome { get; set; }
        public Dictionary<string, string> Errors { get; set; }
    }

    /// <summary>
    /// Per-currency counters. MoneyBacks, Rollbacks and Sales also split their sum by payment kind;
    /// the others hold only a count and a sum.
    /// </summary>
    public class ReportCurrencyItemRespInfo
    {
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
        public ushort Count { get; set; }
        public decimal Sum { get; set; }
    }

    /// <summary>
    /// Adds card, cash and other amounts to the inherited Count and Sum.
    /// </summary>
    public class PayQtySumCounterRespInfo : QtySumCounterRespInfo
    {
        public decimal Card { get; set; }
        public decimal Cash { get; set; }
        public decimal Other { get; set; }
    }
}
