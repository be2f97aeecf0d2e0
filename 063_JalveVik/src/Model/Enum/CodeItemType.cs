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
    }
}
