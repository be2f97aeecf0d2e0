/*
 * Defines the enums that describe a register's state and check settings: status bits, tax rates,
 * parameter flags for the title, printer-off options, barcode kinds, payment kinds, payment flags
 * and check kinds. Each [Flags] enum gives every member its own bit, so several members combine
 * with bitwise OR into one integer and are tested separately with AND or HasFlag.
 */
using System;

namespace TitanPlus.Enums
{
    /// <summary>
    /// Статус ККТ
    /// </summary>
    [Flags]
    public enum StatusSkno
    {
        /// <summary>
        /// No bits set. HasFlag(Empty) is true for every value, so test for it with equality
        /// instead.
        /// </summary>
        Empty = 0,

        IsBusy = 1 << 0,

        IsDataProtection = 1 << 1,

        IsServerConnect = 1 << 2,

        BlockEndCertificate = 1 << 3,

        BlockIsNotSendZReport = 1 << 4,

        BlockIsMemoryOverflow = 1 << 5,

        IsIdentification = 1 << 6,

        IsOpenWorkDay = 1 << 7,

        IsNotCompletedProcedureDocument = 1 << 8,

        IsDocumentNotSend = 1 << 9,

        IsExceedMaxSizeDocument = 1 << 10,

        /// <summary>
        /// The highest status bit, 1 &lt;&lt; 11 = 2048, so any status fits in 12 bits (at most
        /// 4095).
        /// </summary>
        IsSknoProperly = 1 << 11
    }

    /// <summary>
    /// Типы ставок НДС
    /// </summary>
    public enum TaxType
    {
        /// <summary>
        /// Rates here start at 0 for tax-free. TitanPlus.TaxType shares this name but has no zero
        /// member, and a file that imports both namespaces must qualify which one it means.
        /// </summary>
        TaxFree = 0,

        TaxA = 1,

        TaxB = 2,

        TaxC = 3
    }

    /// <summary>
    /// Флаги параметров 1 Title
    /// </summary>
    [Flags]
    public enum Flg1
    {
        /// <summary>
        /// The sixteen members fill bits 0 to 15, so all of them together make 0xFFFF = 65535.
        /// </summary>
        Parametr1 = 1 << 0,

        Parametr2 = 1 << 1,

        Parametr3 = 1 << 2,

        Parametr4 = 1 << 3,

        Parametr5 = 1 << 4,

        Parametr6 = 1 << 5,

        Parametr7 = 1 << 6,

        Parametr8 = 1 << 7,

        Parametr9 = 1 << 8,

        Parametr10 = 1 << 9,

        Parametr11 = 1 << 10,

        Parametr12 = 1 << 11,

        Parametr13 = 1 << 12,

        Parametr14 = 1 << 13,

        Parametr15 = 1 << 14,

        Parametr16 = 1 << 15
    }

    /// <summary>
    /// Флаги параметров 3 Title
    /// </summary>
    [Flags]
    public enum Flg3
    {
        /// <summary>
        /// Uses the same 16-bit layout as Flg1; only some bits have descriptive names.
        /// </summary>
        PrintGoodBarCode = 1 << 0,

        Parametr2 = 1 << 1,

        Parametr3 = 1 << 2,

        Parametr4 = 1 << 3,

        Parametr5 = 1 << 4,

        Parametr6 = 1 << 5,

        Parametr7 = 1 << 6,

        Parametr8 = 1 << 7,

        NotPrintLogo = 1 << 8,

        Parametr10 = 1 << 9,

        Parametr11 = 1 << 10,

        Parametr12 = 1 << 11,

        NoPrintOperXZRep = 1 << 12,

        NoPrintDepartmentXZRep = 1 << 13,

        TaxIdNotPrinted = 1 << 14,

        TaxSumPrintedFromItem = 1 << 15
    }

    /// <summary>
    /// Параметры отключения принтера
    /// </summary>
    [Flags]
    public enum PrintOff
    {
        PrinterOff = 1 << 0,

        NextTitleAfterPrevious = 1 << 1,

        IncludingCutter = 1 << 2,

        UseFullCutter = 1 << 3
    }

    /// <summary>
    /// Тип баркодов
    /// </summary>
    public enum BarCodeType
    {
        NoBarcode = 0,

        Barcode = 1,

        Service = 2
    }
    
    /// <summary>
    /// Типы способов оплаты 
    /// </summary>
    public enum PaymentType
    {
        /// <summary>
        /// Наличными
        /// </summary>
        Cash = 1,

        /// <summary>
        /// Карта
        /// </summary>
        Card,

        /// <summary>
        ///  Кредит
        /// </summary>
        Credit,

        /// <summary>
        /// Пользовательская 1 
        /// </summary>
        Ext1,

        /// <summary>
        /// Пользовательская 2 
        /// </summary>
        Ext2,

        /// <summary>
        /// Пользовательская 3 
        /// </summary>
        Ext3,
    }
    
    /// <summary>
    /// Типы платежей
    /// </summary>
    [Flags]
    public enum PayFlg
    {
        /// <summary>
        /// Bits 2 and 3 have no member, so the next flag after PossibleSurrender (2) is 16.
        /// </summary>
        Empty = 0,

        IsAllowed = 1 << 0,

        PossibleSurrender = 1 << 1,

        IsNotContainedInSafe = 1 << 4,

        PayReturnChecks = 1 << 5,

        IsCashless = 1 << 6,
    }

    /// <summary>
    /// Тип чека         
    /// </summary>
    public enum CheckType
    {
        /// <summary>
        /// No values are given, so they count from Fiscal = 0 up to Other = 6.
        /// </summary>
        Fiscal,

        Refund,

        IO,

        VD,

        Payment,

        Loyalty,

        Other
    }
}
