using System;

namespace JalveVik.Model.Enum
{
    /// <summary>
    /// Unknown is 3, not zero, so a default value reads as Gtin.
    /// </summary>
    public enum ScanCodeItemType
    {
        Gtin = 0,
        Ukz = 1,
        Si = 2,
        Unknown = 3,
        // The driver's (065) names: the marked item's GTIN, its SI code
        Code = Gtin,
        Sicc = Si,
        Serial = Si
    }
}
