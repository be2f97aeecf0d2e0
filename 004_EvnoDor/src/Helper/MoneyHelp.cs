/*
 * Divides a Money value's DecimalAmount by 100; 1250 gives 12.5.
 */
using QuaneRen.Globals.Units;

namespace EvnoDor.Helper
{
    public static class MoneyHelp
    {
        public static decimal GetDecimalAmmount(Money money)
        {
            return money.DecimalAmount/100;
        }
    }
}
