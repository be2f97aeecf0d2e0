/*
 * Supported currency codes, which TokenChequeHeaderDto writes by name, for example BYN.
 */
namespace MidaRex.Enum
{
    public enum CurrencyType
    {
        BYN,
        USD,
        RUB,
        EUR
    }
}
