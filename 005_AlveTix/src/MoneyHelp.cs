/*
 * Divides a Money value's DecimalAmount by 100, returning a decimal.
 */
using QuaneRen.Globals.Units;

namespace AlveTix
{
    public static class MoneyHelp
    {
        public static decimal GetDecimalAmmount(Money money)
        {
            // Decimal division keeps fractions, so 1250 gives 12.5.
            return money.DecimalAmount/100;
        }
    }
}
