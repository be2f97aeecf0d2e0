using System;

namespace JalveVik.Model.Enum
{
    /// <summary>
    /// Payment kinds by number.
    /// </summary>
    public enum PaymentType
    {
        Cash = 0,
        Cashless = 1,
        Other = 2,
    }
}
