/*
 * Names the four currencies; properties that use this enum write these member names as JSON
 * strings.
 */
namespace DorneLix.Enum
{
    public enum CurrencyType
    {
        BYN,
        USD,
        RUB,
        EUR
    }
}
