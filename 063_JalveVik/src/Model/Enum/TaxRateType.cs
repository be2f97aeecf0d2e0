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
        Tax25 = 3,
        // The driver's (065) names: 0%, 10/110, 20/120, and its fourth rate (18%) on the register's fourth
        NDS0p0 = Tax0,
        NDS10p110 = Tax10,
        NDS20p120 = Tax20,
        NDS18p100 = Tax25
    }
}
