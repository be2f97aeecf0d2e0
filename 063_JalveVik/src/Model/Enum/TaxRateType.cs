using System;

namespace JalveVik.Model.Enum
{
    /// <summary>
    /// Names follow the rate they stand for, while values run 0 to 3.
    /// </summary>
    public enum TaxRateType
    {
        Tax0 = 0,
        Tax10 = 1,
        Tax20 = 2,
        Tax25 = 3
    }
}
