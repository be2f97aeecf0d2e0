/*
 * Currency codes 0 to 18 by three-letter name; AZM shares 18 with AZN, so turning 18 back into a
 * name may yield either.
 */
using System;

namespace JalveVik.Model.Enum
{
    public enum CurrencyType
    {
        BYN = 0,
        EUR = 1,
        USD = 2,
        RUB = 3,
        CNY = 4,
        PLN = 5,
        UAH = 6,
        JPY = 7,
        GBP = 8,
        CHF = 9,
        AMD = 10,
        GEL = 11,
        KGS = 12,
        KZT = 13,
        MDL = 14,
        TJS = 15,
        TMT = 16,
        UZS = 17,
        AZN = 18,
        // The driver's (065) name of the manat (ISO 944)
        AZM = AZN
    }
}
