/*
 * Declares the COM-visible contract for a fiscal-printer manager and the enums that give its
 * arguments fixed numeric values. IPrivivia01Manager exposes device settings as get/set
 * properties, device readings as read-only properties, four paired events, and methods for
 * connecting, building receipts, printing reports and reading counters; IStatus and IVersionDevice
 * are small read-only views. Every enum member has an explicit value, so the numbers matter and
 * the declaration order does not. Several enums are [Flags] sets that callers combine with bitwise
 * OR. Commands and FiscalDeviseParamOptions are internal, so no public member can take them.
 */
using System;

namespace FenvaVio.ComInterface
{
    /// <summary>
    /// ComVisible(true) exposes this interface to COM clients whatever the assembly default is; COM
    /// binds to member order, so reordering, inserting or removing members breaks clients built
    /// against the current layout.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public interface IPrivivia01Manager
    {
        /// <summary>
        /// The events are declared in Show/EndShow pairs, so a subscriber that tracks a shown state
        /// needs handlers for both halves of each pair. All use plain EventHandler, so no data
        /// beyond the sender travels with them.
        /// </summary>
        event EventHandler ShowPaperError;
        event EventHandler EndShowPaperError;
        event EventHandler ShowSyn;
        event EventHandler EndShowSyn;

        string SknoUid { get; }
        bool IsOpen { get; }
        Arguments.Status Status { get; }
        string CountryDevice { get; }
        string Crc32 { get; }
        int ReceiptNumber { get; }
        Helper.PrinterType PrinterType { get; }
        /// <summary>
        /// Only the fiscal line width has a setter; MaxWidthPrintingLineNoFiscal is read-only here.
        /// Both are bytes, so the range is 0 to 255.
        /// </summary>
        byte MaxWidthPrintingLine { get; set; }
        byte MaxWidthPrintingLineNoFiscal { get; }
        string SerialNumber { get; }
        string ModelName { get; }
        string SkkoRegNumber { get; }
        string SknoNumber { get; }
        Arguments.VersionDevice CheckSumAndVersion { get; }
        /// <summary>
        /// DateTime can be read and written, while DateTimeSkno is read-only, so a client can
        /// change only the first clock through this interface.
        /// </summary>
        DateTime DateTime { get; set; }
        DateTime DateTimeSkno { get; }
        int PowerTime { get; }
        string CashierName { get; set; }
        /// <summary>
        /// OperatingParameter and PeripheryParameter are [Flags] values, so a client assigns a
        /// combination; for example, ProductName | Subtotal is 0x02 | 0x04 = 0x06.
        /// </summary>
        Enums.OperatingParameter OperatingParameter { get; set; }
        Enums.PeripheryParameter PeripheryParameter { get; set; }
        byte TerminalNumber { get; set; }
        byte EmptyLinesAfterReceipt { get; set; }
        byte CutingPlace { get; set; }
        byte DisplayPublicityTimeout { get; set; }
        byte DrawerImpulse { get; set; }
        Enums.Rs232Speed Rs232DeviceSpeed { get; set; }
        byte PrinterTextShift { get; set; }
        string DisplayPublicityText { get; set; }
        byte DisplayPublicitySpeed { get; set; }
        string TaraAmountName { get; set; }
        string TaraQuantityName { get; set; }
        /// <summary>
        /// OthersParameters declares only bits 0x10 and 0x20, so Empty (0) and those two bits are
        /// the only named states a client can combine.
        /// </summary>
        Enums.OthersParameters OthersParameters { get; set; }
        byte CompressionLine { get; set; }
        Arguments.PrinterAndDisplaySetting PrinterAndDisplayParameters { get; set; }
        byte ControlPaperTimeout { get; set; }
        byte ReceiptRepeatTimeout { get; set; }
        int CountLineControlPaper { get; set; }
        /// <summary>
        /// TaxOptions is a flag set: TaxesCalculated | TaxIdNotPrinted gives 0x01 | 0x04 = 0x05.
        /// </summary>
        Enums.TaxOptions TaxOptions { get; set; }
        bool IsOneStation { get; set; }
        double AccumulatedTotal { get; }
        double CurentReceiptSum { get; }
        /// <summary>
        /// There are six currency slots, CurrencyBase and Currency1 to Currency5. Each has the same
        /// five settings: name, code, minimum banknote, decimal places and rate. Adding a slot
        /// means adding all five members.
        /// </summary>
        string CurrencyBaseName { get; set; }
        string Currency1Name { get; set; }
        string Currency2Name { get; set; }
        string Currency3Name { get; set; }
        string Currency4Name { get; set; }
        string Currency5Name { get; set; }
        string CurrencyBaseCode { get; set; }
        string Currency1Code { get; set; }
        string Currency2Code { get; set; }
        string Currency3Code { get; set; }
        string Currency4Code { get; set; }
        string Currency5Code { get; set; }
        double CurrencyBaseMinBanknote { get; set; }
        double Currency1MinBanknote { get; set; }
        double Currency2MinBanknote { get; set; }
        double Currency3MinBanknote { get; set; }
        double Currency4MinBanknote { get; set; }
        double Currency5MinBanknote { get; set; }
        /// <summary>
        /// Decimal places are bytes, so each currency's precision lies in 0 to 255.
        /// </summary>
        byte CurrencyBaseDecimalPlace { get; set; }
        byte Currency1DecimalPlace { get; set; }
        byte Currency2DecimalPlace { get; set; }
        byte Currency3DecimalPlace { get; set; }
        byte Currency4DecimalPlace { get; set; }
        byte Currency5DecimalPlace { get; set; }
        double CurrencyBaseRate { get; set; }
        double Currency1Rate { get; set; }
        double Currency2Rate { get; set; }
        double Currency3Rate { get; set; }
        double Currency4Rate { get; set; }
        double Currency5Rate { get; set; }
        /// <summary>
        /// Counter names come in PutIn/PutOut pairs numbered 1 to 4, one pair per index.
        /// </summary>
        string PutIn1CounterName { get; set; }
        string PutOut1CounterName { get; set; }
        string PutIn2CounterName { get; set; }
        string PutOut2CounterName { get; set; }
        string PutIn3CounterName { get; set; }
        string PutOut3CounterName { get; set; }
        string PutIn4CounterName { get; set; }
        string PutOut4CounterName { get; set; }
        /// <summary>
        /// Five credit names line up with the five credit members of CreditPaymentAdditional and
        /// PaymentType.
        /// </summary>
        string Credit1Name { get; set; }
        string Credit2Name { get; set; }
        string Credit3Name { get; set; }
        string Credit4Name { get; set; }
        string Credit5Name { get; set; }
        /// <summary>
        /// Tax rates are numbered from 1, but TaxType values start at 0, so TaxType.Tax3 has the
        /// numeric value 2 and TaxType.TaxFree is 5.
        /// </summary>
        double TaxRate1 { get; set; }
        double TaxRate2 { get; set; }
        double TaxRate3 { get; set; }
        double TaxRate4 { get; set; }
        double TaxRate5 { get; set; }
        /// <summary>
        /// There are six header lines and four footer lines, each exposed as its own string
        /// property rather than as a collection.
        /// </summary>
        string HeaderLine1 { get; set; }
        string HeaderLine2 { get; set; }
        string HeaderLine3 { get; set; }
        string HeaderLine4 { get; set; }
        string HeaderLine5 { get; set; }
        string HeaderLine6 { get; set; }
        string FooterLine1 { get; set; }
        string FooterLine2 { get; set; }
        string FooterLine3 { get; set; }
        string FooterLine4 { get; set; }
        /// <summary>
        /// The twenty AddCounterName properties match the twenty members of ExtraCounters, which
        /// AddAmountCounter takes.
        /// </summary>
        string AddCounterName1 { get; set; }
        string AddCounterName2 { get; set; }
        string AddCounterName3 { get; set; }
        string AddCounterName4 { get; set; }
        string AddCounterName5 { get; set; }
        string AddCounterName6 { get; set; }
        string AddCounterName7 { get; set; }
        string AddCounterName8 { get; set; }
        string AddCounterName9 { get; set; }
        string AddCounterName10 { get; set; }
        string AddCounterName11 { get; set; }
        string AddCounterName12 { get; set; }
        string AddCounterName13 { get; set; }
        string AddCounterName14 { get; set; }
        string AddCounterName15 { get; set; }
        string AddCounterName16 { get; set; }
        string AddCounterName17 { get; set; }
        string AddCounterName18 { get; set; }
        string AddCounterName19 { get; set; }
        string AddCounterName20 { get; set; }

        /// <summary>
        /// A caller that omits the optional arguments gets timeOut 50 and
        /// PrinterType.CitizenCts310Ii. C# writes these defaults into the calling code, so changing
        /// them here does not affect callers that were already compiled.
        /// </summary>
        void Connect(string portName, int baudRate, int timeOut = 50, Helper.PrinterType printerType = Helper.PrinterType.CitizenCts310Ii);
        void Disconnect();
        /// <summary>
        /// ZReportPrint, XReportPrint and EndNotFiscalReceipt take a single CheckOptions choice,
        /// not a combination.
        /// </summary>
        void ZReportPrint(Enums.CheckOptions options);
        /// <summary>
        /// The Z-report methods come in two overloads, one for a number range and one for a date
        /// range. COM has no overloading, so type-library export gives the second overload of each
        /// pair a decorated name, and so it does for the overloads of AddPayment and PrintText.
        /// </summary>
        void TotalFiscalZReport(int fromNo, int toNo);
        void TotalFiscalZReport(DateTime fromDate, DateTime toDate);
        void DetailFiscalZReport(int fromNo, int toNo);
        void DetailFiscalZReport(DateTime fromDate, DateTime toDate);
        void XReportPrint(Enums.CheckOptions options);
        void PrintJurnal();
        void WriteData(Enums.WriteDataOptions options);
        void Authorization(string password);
        void PrintReceiptCopy(int receiptNumber);
        void Fiscalization(string unp, string model, string skkoRegNumber, string sknoNumber);
        void ReFiscalization(string unp, string model, string skkoRegNumber, string sknoNumber);
        void TestFiscalDevice(Enums.TestFiscalDeviceOptions device);
        void RamReset();
        void OperationReset();
        /// <summary>
        /// receiptNumber and unc are optional here and in BeginReceiptRestaurant, so the shortest
        /// call passes only the receipt type.
        /// </summary>
        void BeginReceipt(Enums.ReceiptType type, int receiptNumber = 0, string unc = "");
        void BeginReceiptRestaurant(Enums.ReceiptType type, string orderNum, string tableNum, string placeNum, int receiptNumber = 0, string unc = "");
        void BeginNotFiscalReceipt();
        /// <summary>
        /// ReceiptItem and CancelReceiptItem take the same parameter list, so a cancelling line can
        /// be built from the values of the original sale line.
        /// </summary>
        void ReceiptItem(string name, double qty, double price, Enums.TaxType tax, Enums.BarCodeType barCodeType, string barcode);
        void CancelReceiptItem(string name, double qty, double price, Enums.TaxType tax, Enums.BarCodeType barCodeType, string barcode);
        /// <summary>
        /// Two payment shapes are accepted: Arguments.Payment and Arguments.PaymentMultiCurrency.
        /// ClearPayment takes no arguments.
        /// </summary>
        void AddPayment(Arguments.Payment payment);
        void AddPayment(Arguments.PaymentMultiCurrency payment);
        void ClearPayment();
        void EndOrder();
        void OrderOperation(Enums.OrderOperationType type, double sum, string orderNum = "", string tableNum = "", string placeNum = "");
        /// <summary>
        /// EndReceipt returns an int and hands back uid through an out parameter, which COM clients
        /// see as a by-reference argument. FindReceipt has the same shape.
        /// </summary>
        int EndReceipt(out string uid);
        int FindReceipt(Enums.ReceiptType type, string unc, out string uid);
        double CancelReceipt();
        void DiscountItem(double sum, string text);
        void DiscountReceipt(double sum, string text);
        void PrintText(string text);
        void ShowTextToDisplay(string line1, string line2);
        /// <summary>
        /// Cash in and out comes in two families. PaidInOutCurrencyBase to PaidInOutCurrency5
        /// follow the six currency slots, while PaidInOut1 to PaidInOut4 follow the four
        /// PutIn/PutOut name pairs.
        /// </summary>
        void PaidInOutCurrencyBase(double sum);
        void PaidInOutCurrency1(double sum);
        void PaidInOutCurrency2(double sum);
        void PaidInOutCurrency3(double sum);
        void PaidInOutCurrency4(double sum);
        void PaidInOutCurrency5(double sum);
        void PaidInOut1(double sum);
        void PaidInOut2(double sum);
        void PaidInOut3(double sum);
        void PaidInOut4(double sum);
        void EndNotFiscalReceipt(Enums.CheckOptions options);
        void PrintText(string subStr1, string subStr2);
        void PrintTextCenter(string text, char symbolLine);
        /// <summary>
        /// Every counter comes back as a double, including those named as quantities, such as
        /// FiscalReceipts or CancelQty.
        /// </summary>
        double ReadFiscalDeviceCounters(Enums.FiscalDeviceCounters counter);
        void ShowDateTimeToDisplay();
        void SendEscPos(string value);
        void SetSettingPrintBarcode(int horizontalSize, int height, int printingPosition, int charPrintPosition);
        void PrintCode128(string barcode);
        void OpenCashDrawer(bool isPrintCheck);
        Arguments.CheckData ReadDataReceipt();
        void PrintInfoPaymentOperation(string text);
        string ReadReceipt(int receiptNumber);
        void AddAmountCounter(double amount, Enums.ExtraCounters counter);
        void StateReset();
        void FiscalReset();
        void PrintTestReceipt();
        /// <summary>
        /// There are four work-day openers: plain and restaurant, each with and without the
        /// NotControlScno variant.
        /// </summary>
        void OpenWorkDay();
        void OpenWorkDayNotControlScno();
        void OpenRestaurantWorkDay();
        void OpenRestaurantWorkDayNotControlScno();
        /// <summary>
        /// The new password comes first and the old one second; swapping the two string arguments
        /// still compiles.
        /// </summary>
        void PasswordForChange(string newPassword, string oldPassword);
    }

    /// <summary>
    /// IStatus groups the two flag sets, StatusFiscal and StatusSkno, with the IsUseSkno boolean,
    /// all read-only.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public interface IStatus
    {
        Enums.StatusFiscal StatusFiscal { get; }
        Enums.StatusSkno StatusSkno { get; }
        bool IsUseSkno { get; }
    }

    /// <summary>
    /// Version and checksum are both plain strings, so any parsing or comparison is left to the
    /// caller.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public interface IVersionDevice
    {
        string Version { get; }
        string CheckSum { get; }
    }
}

namespace FenvaVio.Enums
{
    /// <summary>
    /// BarCodeType has no member with value 2, so casting the integer 2 gives an unnamed value.
    /// </summary>
    public enum BarCodeType
    {
        NoBarcode = 0,
        Barcode = 1,
        Service = 3,
        Avans = 4
    }

    /// <summary>
    /// CheckOptions is not marked [Flags]; its four values are single choices numbered 0 to 3.
    /// </summary>
    public enum CheckOptions
    {
        OpenCashDrawer = 0,
        NotOpenCashDrawer = 1,
        NotCutPaper = 2,
        NoCheck = 3
    }

    /// <summary>
    /// The internal command codes run from 0x01 to 0x43 with gaps, such as 0x1B, 0x1C and 0x20. Kf
    /// (0x19) is declared after Sf (0x1A), which is harmless because each value is explicit.
    /// </summary>
    internal enum Commands
    {
        Fs = 0x01,
        Fo = 0x02,
        Ff = 0x03,
        Fc = 0x04,
        Di = 0x05,
        Ft = 0x06,
        Fr = 0x07,
        In = 0x08,
        Id = 0x09,
        Sn = 0x0A,
        Sd = 0x0B,
        Nt = 0x0C,
        Nd = 0x0D,
        No = 0x0E,
        Nf = 0x0F,
        Nr = 0x10,
        Re = 0x11,
        Pr = 0x12,
        Gp = 0x13,
        Gt = 0x14,
        Dt = 0x15,
        Od = 0x16,
        Td = 0x17,
        Vr = 0x18,
        Sf = 0x1A,
        Kf = 0x19,
        Fk = 0x1D,
        Ic = 0x1E,
        Rm = 0x1F,
        Rs = 0x21,
        Eс = 0x22,
        Ss = 0x27,
        Rg = 0x28,
        Bi = 0x29,
        Pa = 0x2A,
        Rn = 0x2B,
        Rj = 0x2D,
        Cr = 0x30,
        Ct = 0x32,
        Pj = 0x35,
        Pz = 0x37,
        Cc = 0x38,
        St = 0x39,
        Cs = 0x3A,
        Wr = 0x3B,
        Sy = 0x3D,
        Ns = 0x3E,
        Ff2 = 0x3F,
        Td2 = 0x41,
        OO = 0x42,
        Fp = 0x43
    }

    /// <summary>
    /// StartCommand, EndCommand, FieldSeparator, Ask, Nak and Syn equal the ASCII control codes
    /// STX, ETX, FS, ACK, NAK and SYN.
    /// </summary>
    public enum Control
    {
        StartCommand = 0x02,
        EndCommand = 0x03,
        FieldSeparator = 0x1C,
        Ask = 0x06,
        Nak = 0x15,
        Syn = 0x16,
        SynPaper = 0x18
    }

    /// <summary>
    /// Each credit slot has its own bit, so any set of slots can be stored in one value; for
    /// example, Credit1 | Credit3 is 0x01 | 0x04 = 0x05. Empty (0) means that no slot is set.
    /// </summary>
    [Flags]
    public enum CreditPaymentAdditional
    {
        Empty = 0x00,
        Credit1 = 0x01,
        Credit2 = 0x02,
        Credit3 = 0x04,
        Credit4 = 0x08,
        Credit5 = 0x10
    }

    public enum DigitsOptions
    {
        Digits3 = 0x51,
        Digits0 = 0x41
    }

    /// <summary>
    /// DisplaySpeed jumps from 0x02 to 0x04, so S115200 is 4 and no member has the value 3.
    /// </summary>
    public enum DisplaySpeed
    {
        S9600 = 0x00,
        S19200 = 0x01,
        S57600 = 0x02,
        S115200 = 0x04
    }

    /// <summary>
    /// These values are 1 to 20, but FiscalDeviceCounters numbers its extra counters differently:
    /// ExtraCounter3 is 3 here but 47 there, so mapping between the two enums must go by name, not
    /// by value.
    /// </summary>
    public enum ExtraCounters
    {
        ExtraCounter1 = 1,
        ExtraCounter2 = 2,
        ExtraCounter3 = 3,
        ExtraCounter4 = 4,
        ExtraCounter5 = 5,
        ExtraCounter6 = 6,
        ExtraCounter7 = 7,
        ExtraCounter8 = 8,
        ExtraCounter9 = 9,
        ExtraCounter10 = 10,
        ExtraCounter11 = 11,
        ExtraCounter12 = 12,
        ExtraCounter13 = 13,
        ExtraCounter14 = 14,
        ExtraCounter15 = 15,
        ExtraCounter16 = 16,
        ExtraCounter17 = 17,
        ExtraCounter18 = 18,
        ExtraCounter19 = 19,
        ExtraCounter20 = 20
    }

    /// <summary>
    /// Counter codes are not contiguous; for example, 14 to 18, 25 and 28 have no member. Quantity
    /// and amount counters are kept separate, such as PutInAmount 23 and PutInQty 24.
    /// </summary>
    public enum FiscalDeviceCounters
    {
        ZNumber = 1,
        FiscalReceipts = 2,
        NotFiscalReceipts = 3,
        TotalReceipts = 4,
        SalesAmount = 5,
        TaxableSum1 = 6,
        TaxSum1 = 7,
        TaxableSum2 = 8,
        TaxSum2 = 9,
        TaxableSum3 = 10,
        TaxSum3 = 11,
        TaxableSum4 = 12,
        TaxSum4 = 13,
        CashSales = 19,
        Crd1 = 20,
        Crd2 = 21,
        Crd3 = 22,
        PutInAmount = 23,
        PutInQty = 24,
        PutOutAmount = 26,
        PutOutQty = 27,
        CashInDrawer = 29,
        ReceiptDiscount = 30,
        ItemDiscount = 31,
        ReceiptPremium = 32,
        ItemPremium = 33,
        CancelItemAmount = 34,
        CancelItemQty = 35,
        OpenDrawer = 36,
        ExtraCounter1 = 37,
        ExtraCounter2 = 38,
        CancelAmount = 39,
        CancelQty = 40,
        SalesAmountCurrency1 = 41,
        PutOutAmountCurrency1 = 42,
        PutInAmountCurrency1 = 43,
        CashInDrawerCurrency1 = 44,
        TaraAmount = 45,
        TaraQty = 46,
        ExtraCounter3 = 47,
        ExtraCounter4 = 48,
        Crd4 = 54,
        Crd5 = 55,
        DiscountQty = 58,
        PremiumQty = 59,
        LastChange = 62,
        RefundSum = 63,
        RefundQty = 64,
        TaxableSum5 = 67,
        TaxSum5 = 68,
        TaxableSumFree = 69,
        TaxSumFree = 70,
        ExtraCounter5 = 71,
        ExtraCounter6 = 72,
        ExtraCounter7 = 73,
        TaxableRefundSum1 = 85,
        TaxableRefundSum2 = 86,
        TaxableRefundSum3 = 87,
        TaxableRefundSum4 = 88,
        TaxableRefundSum5 = 89,
        TaxableRefundSumFree = 90,
        TaxRefundSum1 = 91,
        TaxRefundSum2 = 92,
        TaxRefundSum3 = 93,
        TaxRefundSum4 = 94,
        TaxRefundSum5 = 95,
        TaxRefundSumFree = 96,
        ExtraCounter8 = 97,
        ExtraCounter9 = 98,
        ExtraCounter10 = 99,
        ExtraCounter11 = 100,
        ExtraCounter12 = 101,
        ExtraCounter13 = 102,
        ExtraCounter14 = 103,
        ExtraCounter15 = 104,
        ExtraCounter16 = 105,
        ExtraCounter17 = 106,
        ExtraCounter18 = 107,
        ExtraCounter19 = 108,
        ExtraCounter20 = 109,
        CashInDrawerCurrency2 = 110,
        CashInDrawerCurrency3 = 111,
        CashInDrawerCurrency4 = 112,
        CashInDrawerCurrency5 = 113,
        PutInAmountCurrency2 = 114,
        PutInAmountCurrency3 = 115,
        PutInAmountCurrency4 = 116,
        PutInAmountCurrency5 = 117,
        PutOutAmountCurrency2 = 118,
        PutOutAmountCurrency3 = 119,
        PutOutAmountCurrency4 = 120,
        PutOutAmountCurrency5 = 121,
        SalesAmountCurrency2 = 122,
        SalesAmountCurrency3 = 123,
        SalesAmountCurrency4 = 124,
        SalesAmountCurrency5 = 125,
        RefundCashSum = 126,
        RefundCashSumCurrency1 = 127,
        RefundCashSumCurrency2 = 128,
        RefundCashSumCurrency3 = 129,
        RefundCashSumCurrency4 = 130,
        RefundCashSumCurrency5 = 131,
        RefundCredit1Sum = 132,
        RefundCredit2Sum = 133,
        RefundCredit3Sum = 134,
        RefundCredit4Sum = 135,
        RefundCredit5Sum = 136,
        NullabelSum = 137,
        NullabelCashSum = 138,
        NullabelCashSumCurrency1 = 139,
        NullabelCashSumCurrency2 = 140,
        NullabelCashSumCurrency3 = 141,
        NullabelCashSumCurrency4 = 142,
        NullabelCashSumCurrency5 = 143,
        NullabelCredit1Sum = 144,
        NullabelCredit2Sum = 145,
        NullabelCredit3Sum = 146,
        NullabelCredit4Sum = 147,
        NullabelCredit5Sum = 148
    }

    /// <summary>
    /// The internal parameter codes are scattered: TaxRate1 to TaxRate4 are 1, 3, 5 and 7, but
    /// TaxRate5 is 59, and the Counter entries jump from 39 to 60 and then to 71.
    /// </summary>
    internal enum FiscalDeviseParamOptions
    {
        TaxRate1 = 1,
        TaxRate2 = 3,
        TaxRate3 = 5,
        TaxRate4 = 7,
        TaxRate5 = 59,
        Date = 9,
        Time = 10,
        IdentificationParameter = 11,
        OperatingParameter = 12,
        TerminalNumber = 13,
        HeaderLine1 = 14,
        HeaderLine2 = 15,
        HeaderLine3 = 16,
        HeaderLine4 = 17,
        HeaderLine5 = 18,
        HeaderLine6 = 19,
        PublicityMessage1 = 20,
        PublicityMessage2 = 21,
        PublicityMessage3 = 22,
        PublicityMessage4 = 23,
        EmptyLinesAfterReceipt = 24,
        CutingPlace = 25,
        MaxWidthPrintingLine = 26,
        Periphery = 27,
        DisplayPublicityTimeout = 28,
        DrawerImpulse = 29,
        Counter1 = 30,
        Counter2 = 31,
        Rs232Speed = 32,
        PrinterTextShift = 33,
        DisplayPublicityText = 34,
        DisplayPublicitySpeed = 35,
        TaraAmountName = 36,
        TaraQuantityName = 37,
        Counter3 = 38,
        Counter4 = 39,
        CurrencyBaseDecimalPlace = 40,
        PasswordForChange = 41,
        CurrencyBaseName = 42,
        CounterCredit1 = 43,
        CounterCredit2 = 44,
        CounterCredit3 = 45,
        PutIn2CounterName = 46,
        PutOut2CounterName = 47,
        Currency1Rate = 48,
        PrinterAndOthersParameters = 49,
        CurrencyBaseMinBanknote = 50,
        ReceiptPrintingParameters = 51,
        CounterCredit4 = 52,
        CounterCredit5 = 53,
        PrinterAndDisplayParameters = 54,
        Currency1Name = 55,
        PutOut3CounterName = 57,
        Counter5 = 60,
        Counter6 = 61,
        Counter7 = 62,
        PaperTimeout = 63,
        PutIn3CounterName = 64,
        PutIn4CounterName = 65,
        PutOut4CounterName = 67,
        /// <summary>
        /// PutIn5CounterName (66) is declared after PutOut4CounterName (67); the explicit values,
        /// not the declaration order, decide the code.
        /// </summary>
        PutIn5CounterName = 66,
        PutOut5CounterName = 68,
        TaxOptions = 69,
        ReceiptRepeatTimeout = 70,
        Counter8 = 71,
        Counter9 = 72,
        Counter10 = 73,
        Counter11 = 74,
        Counter12 = 75,
        Counter13 = 76,
        Counter14 = 77,
        Counter15 = 78,
        Counter16 = 79,
        Counter17 = 80,
        Counter18 = 81,
        Counter19 = 82,
        Counter20 = 83,
        CountLineControlPaper = 84,
        SknoDateTime = 85,
        Currency1MinBanknote = 88,
        Currency1DecimalPlace = 89,
        Currency2Name = 90,
        Currency2Rate = 91,
        Currency2MinBanknote = 92,
        Currency2DecimalPlace = 93,
        Currency3Name = 94,
        Currency3Rate = 95,
        Currency3MinBanknote = 96,
        Currency3DecimalPlace = 97,
        Currency4Name = 98,
        Currency4Rate = 99,
        Currency4MinBanknote = 100,
        Currency4DecimalPlace = 101,
        Currency5Name = 102,
        Currency5Rate = 103,
        Currency5MinBanknote = 104,
        Currency5DecimalPlace = 105,
        CurrencyBaseCode = 106,
        Currency1Code = 107,
        Currency2Code = 108,
        Currency3Code = 109,
        Currency4Code = 110,
        Currency5Code = 111,
        CreditPaymentAdditional = 112
    }

    /// <summary>
    /// OperatingParameter uses one bit per option from 0x01 to 0x20, so all six options together
    /// give 0x3F.
    /// </summary>
    [Flags]
    public enum OperatingParameter
    {
        Empty = 0x00,
        EmptyLinesHeader = 0x01,
        ProductName = 0x02,
        Subtotal = 0x04,
        AmountTax = 0x08,
        SubtotalBeforeDiscounts = 0x10,
        PrintProductBarcode = 0x20
    }

    public enum OrderOperationType
    {
        OpenOrder = 0,
        AddToOrder = 1,
        RemoveFromOrder = 2,
        CancelOrder = 3
    }

    [Flags]
    public enum OthersParameters
    {
        Empty = 0x00,
        FiscalLogoPicture = 0x10,
        ElectronicJournalIncluded = 0x20
    }

    /// <summary>
    /// PaymentType skips 4: PayCredit3 is 3, but PayCredit4 is 5 and PayCredit5 is 6, so a credit
    /// number above 3 does not equal its value.
    /// </summary>
    public enum PaymentType
    {
        PayCash = 0,
        PayCredit1 = 1,
        PayCredit2 = 2,
        PayCredit3 = 3,
        PayCredit4 = 5,
        PayCredit5 = 6
    }

    /// <summary>
    /// The periphery bits skip 0x10 and 0x20; CutCheck is 0x40 and ManagementCutCheck is 0x80, so
    /// all options together give 0xCF.
    /// </summary>
    [Flags]
    public enum PeripheryParameter
    {
        Empty = 0x00,
        DisplayMessage = 0x01,
        HorizontalCompression = 0x02,
        VerticalCompression = 0x04,
        PrintNotFiscalText = 0x08,
        CutCheck = 0x40,
        ManagementCutCheck = 0x80
    }

    /// <summary>
    /// Two bits are declared for printer speed, two for display speed and one for the port; the
    /// enum is internal, so public callers cannot pass it.
    /// </summary>
    [Flags]
    internal enum PrinterAndDisplayParams
    {
        Empty = 0x00,
        SpeedPrinter1 = 0x01,
        SpeedPrinter2 = 0x02,
        SpeedDisplay1 = 0x04,
        SpeedDisplay2 = 0x08,
        PrinterPort = 0x10
    }

    public enum PrinterPort
    {
        Rs232 = 0x00,
        Usb = 0x01
    }

    public enum PrinterSpeed
    {
        S9600 = 0x00,
        S19200 = 0x01,
        S38400 = 0x02,
        S57600 = 0x04
    }

    /// <summary>
    /// ReceiptType values 0 to 4 are single choices; the enum has no [Flags] attribute.
    /// </summary>
    public enum ReceiptType
    {
        Registration = 0,
        Refund = 1,
        Nulabel = 2,
        PreCheck = 3,
        Check = 4
    }

    /// <summary>
    /// The same speed name has a different value in each enum: S57600 is 4 here, 0x04 in
    /// PrinterSpeed and 0x02 in DisplaySpeed, so converting between them must go by name.
    /// </summary>
    public enum Rs232Speed
    {
        S4800 = 0x00,
        S9600 = 0x01,
        S19200 = 0x02,
        S28800 = 0x03,
        S57600 = 0x04,
        S115200 = 0x05
    }

    /// <summary>
    /// The four selectors are consecutive, from 0x30 to 0x33, in declaration order.
    /// </summary>
    public enum SerialNumberType
    {
        Filcal = 0x30,
        Model = 0x31,
        SkkoRegNumber = 0x32,
        SknoNumber = 0x33
    }

    /// <summary>
    /// StatusFiscal reaches 0x100, so its nine bits do not fit in a byte. For example, an open
    /// fiscal receipt that is marked as a refund reads 0x01 | 0x08 = 0x09.
    /// </summary>
    [Flags]
    public enum StatusFiscal
    {
        Empty = 0x00,
        FiscalReceiptBegin = 0x01,
        NotFiscalReceiptBegin = 0x02,
        ThereWasFiscalReceipt = 0x04,
        RefundSign = 0x08,
        RegistrationSign = 0x10,
        TraningSign = 0x20,
        ThereWasTaxChanges = 0x40,
        FiscalMemoryFull = 0x80,
        NulabelSign = 0x100
    }

    /// <summary>
    /// StatusSkno uses twelve bits, up to 0x800, so it needs at least two bytes of storage. For
    /// example, IsBusy together with IsOpenWorkDay is 0x81.
    /// </summary>
    [Flags]
    public enum StatusSkno
    {
        Empty = 0x00,
        IsBusy = 0x01,
        IsDataProtection = 0x02,
        IsServerConnect = 0x04,
        BlockEndCertificate = 0x08,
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
    public enum TaxOptions
    {
        Empty = 0x00,
        TaxesCalculated = 0x01,
        TaxSumPrintInItem = 0x02,
        TaxIdNotPrinted = 0x04
    }

    /// <summary>
    /// TaxType is zero-based, so its value is one less than the number in its name for Tax1 to
    /// Tax5; TaxFree is 5.
    /// </summary>
    public enum TaxType
    {
        Tax1 = 0,
        Tax2 = 1,
        Tax3 = 2,
        Tax4 = 3,
        Tax5 = 4,
        TaxFree = 5
    }

    /// <summary>
    /// The test selectors are neither ordered nor [Flags], so a single call tests exactly one
    /// target.
    /// </summary>
    public enum TestFiscalDeviceOptions
    {
        SdCards = 90,
        Printer = 80,
        Display = 68,
        CashDrawer = 83,
        CpuCrc32 = 89,
        FiscalRam = 70
    }

    /// <summary>
    /// WriteDataOptions has two single-choice values, 1 and 2, and no zero member.
    /// </summary>
    public enum WriteDataOptions
    {
        TaxRates = 1,
        PrintBuffer = 2
    }
}

namespace FenvaVio.Helper
{
    /// <summary>
    /// PrinterType starts at 1, so default(PrinterType), which is 0, names no model; Connect avoids
    /// this by defaulting to CitizenCts310Ii.
    /// </summary>
    public enum PrinterType
    {
        CitizenCts310Ii = 1,
        EpsonTm260 = 2,
        CitizenCbm262Ii = 3
    }
}
