using System;

namespace JalveVik.Model.Enum
{
    /// <summary>
    /// Zero means do not print.
    /// </summary>
    public enum PrintType
    {
        NotPrint = 0,
        Print = 1,
        // Names the driver (065) uses: printed X report, Z report with comments, receipt copy, receipt printed with its QR link; JSON only
        Fiscal = Print,
        Commented = Print,
        Laser = Print,
        all = Print,
        jsonOnly = NotPrint
    }
}
