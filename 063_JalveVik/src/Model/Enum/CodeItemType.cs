using System;

namespace JalveVik.Model.Enum
{
    /// <summary>
    /// Scan means the code comes from a scan, further typed by ScanCodeItemType.
    /// </summary>
    public enum CodeItemType
    {
        Code = 0,
        Gtin = 1,
        Service = 2,
        Prepayment = 3,
        Scan = 4,
        // The driver's (065) names: a plain item; weighed and UKZ items and Sb send their code as a GTIN; alcohol and
        // collective items go as plain items; marked items as scans
        Undefined = Code,
        Weight = Gtin,
        Sb = Gtin,
        Alco = Code,
        Collective = Code,
        ScanCode = Scan
    }
}
