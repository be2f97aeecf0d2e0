/*
 * Static helpers that check a price string and move amounts between grivna and kopecks, with each
 * converted result passing through Money.
 */
using System.Text.RegularExpressions;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.SAManager.GUI.HelperFunctionality
{
    public static class MoneyHelper
    {
        public static bool IsValidPrice(string price, out string errorMessage)
        {
            var priceStr = price.Replace(new string('\u00A0', 1), string.Empty);
            // The pattern allows one to seven whole digits and an optional dot with one or two
            // decimals, so "12.345" and "12345678" both fail.
            if (Regex.IsMatch(priceStr, @"^\d{1,7}(\.\d{1,2})?$") == false)
            {
                string message = UIResourceManager.GetString(6905);
                errorMessage = string.Format(message, "0", "9999999.99");
                return false;
            }

            errorMessage = string.Empty;
            return true;
        }

        public static decimal ConvertKopecksToGrivna(decimal moneyInKopecks)
        {
            var money = new Money(moneyInKopecks);
            string moneyStringFormat = money.ToString();
            return System.Convert.ToDecimal(moneyStringFormat);
        }

        public static decimal ConvertGrivnaToKopecks(decimal moneyInKopecks)
        {
            var money = new Money(moneyInKopecks * 100);
            return money.DecimalAmount;
        }

        public static decimal ConvertGrivnaToKopecks(string moneyInKopecks)
        {
            // The dot becomes a comma before parsing with the current culture. The parsed amount
            // is then multiplied by 100.
            moneyInKopecks = moneyInKopecks.Replace(".", ",");
            var decimalMoney = System.Convert.ToDecimal(moneyInKopecks) * 100;
            var money = new Money(decimalMoney);
            return money.DecimalAmount;
        }
    }
}
