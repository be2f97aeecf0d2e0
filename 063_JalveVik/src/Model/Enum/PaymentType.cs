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
        // The driver's (065) name for the card (cashless) payment
        Card = Cashless
    }
}
