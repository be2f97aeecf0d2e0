/*
 * Bit-flag and numbered enums for tax, payment, option, status and print settings; the [Flags]
 * types can be combined with bitwise OR.
 */
using System;

namespace NextMGP800TL
{
    /// <summary>
    /// Members are numbered 1 to 4, so default(TaxType) is 0 with no name. A type with the same
    /// simple name in NextMGP800TL.Enums uses 0 to 3, so code that imports both namespaces must
    /// qualify it.
    /// </summary>
    public enum TaxType
    {
        А = 1,
        Б = 2,
        В = 3,
        Г = 4
    }

    [Flags]
    public enum PayFlg
    {
        /// <summary>
        /// Bits 0x4 and 0x8 have no member, so for example IsAllowed | IsCashless is 0x41.
        /// </summary>
        Empty = 0x0,
        IsAllowed = 0x1,
        PossibleSurrender = 0x2,

        IsNotContainedInSafe = 0x10,
        PayReturnChecks = 0x20,
        IsCashless = 0x40
    }

    /// <summary>
    /// No member is zero, so an unset value prints as "0" rather than as a name.
    /// </summary>
    [Flags]
    public enum OptionFlags
    {
        Parametr1 = 1 << 0,
        Parametr2 = 1 << 1,
        Parametr3 = 1 << 2,
        /// <summary>
        /// Parametr4 is bit 3, a separate bit like the others.
        /// </summary>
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

    [Flags]
    public enum StatusSkno
    {
        /// <summary>
        /// The twelve named bits run without gaps from 0x1 to 0x800, so all of them together give
        /// 0xFFF.
        /// </summary>
        Empty = 0x0,
        IsBusy = 0x1,
        IsDataProtection = 0x2,
        IsServerConnect = 0x4,

        BlockEndCertificate = 0x8,
        BlockIsNotSendZReport = 0x10,
        BlockIsMemoryOverflow = 0x20,
        IsIdentification = 0x40,

        IsOpenWorkDay = 0x80,
        IsNotCompletedProcedureDocument = 0x100,
        IsDocumentNotSend = 0x200,
        IsExceedMaxSizeDocument = 0x400,

        IsSknoProperly = 0x800
    }

    [Flags]
    public enum PrintOff
    {
        /// <summary>
        /// There is no zero member; NextTitleAfterPrevious | UseFullCutter gives 2 | 8 = 0xA.
        /// </summary>
        PrinterOff = 1 << 0,
        NextTitleAfterPrevious = 1 << 1,
        IncludingCutter = 1 << 2,
        UseFullCutter = 1 << 3
    }

    [Flags]
    public enum PrintFlags
    {
        /// <summary>
        /// Bits 0 to 15 fill sixteen bits; for example NotPrintLogo | TaxIdNotPrinted is 0x100 |
        /// 0x4000 = 0x4100.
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


}
